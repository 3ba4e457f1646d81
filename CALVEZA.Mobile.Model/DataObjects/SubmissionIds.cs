/*
 * Single-member enum; NextOfKin takes the default value 0.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public enum SubmissionIds
    {
        NextOfKin,
    }
}
