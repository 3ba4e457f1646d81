/*
 * Transaction id paired with the requirement status of its submission.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class SubmissionStatus
    {
        public SubmissionRequirementStatus SubmissionRequirementStatus { get; set; }

        public int TransactionId { get; set; }
    }
}
