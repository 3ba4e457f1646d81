/*
 * Emergency contact record with the contact's name, email, phone and relationship, plus display
 * texts, a submission id and a flag for review.
 */
using System;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class EmergencyContactInfo
    {
        public string ConfirmationText { get; set; }
        public string EmailAddress { get; set; }
        /// <summary>
        /// Nullable, so a missing last-updated time stays null instead of reading as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? LastUpdated { get; set; }
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string Relationship { get; set; }
        public bool RequiresReview { get; set; }
        public int SubmissionId { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
    }
}
