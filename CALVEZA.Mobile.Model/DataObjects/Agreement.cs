/*
 * Describes one agreement listed in a BasketAgreement: its title, text, confirmation text, whether
 * it must be agreed and when it last was.
 */
using System;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class Agreement
    {
        public string ConfirmationText { get; set; }

        public DateTime? LastAgreementDate { get; set; }
        public bool RequiresAgreement { get; set; }
        public int SubmissionId { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public int Id { get; set; }
    }
}
