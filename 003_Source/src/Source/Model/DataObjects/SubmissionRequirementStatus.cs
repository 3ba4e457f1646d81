namespace CALVEZA.Mobile.Model.DataObjects
{
    public class SubmissionRequirementStatus
    {
        public string Message { get; set; }

        public int Status { get; set; }
    }
}
