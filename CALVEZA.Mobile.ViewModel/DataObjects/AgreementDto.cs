/*
 * Carries the text, title and confirmation wording of an agreement, whether it must be accepted,
 * and when it was last accepted.
 */
using System;

namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class AgreementDto
    {
        public string ConfirmationText { get; set; }
        public DateTime? LastAgreementDate { get; set; }
        public bool RequiresAgreement { get; set; }
        public int SubmissionId { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
    }
}
