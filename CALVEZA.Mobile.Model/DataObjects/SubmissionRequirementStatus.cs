/*
 * Message plus an integer Status; the constant Complete names the status value 2.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class SubmissionRequirementStatus
    {
        public const int Complete = 2;

        public string Message { get; set; }

        public int Status { get; set; }
    }
}
