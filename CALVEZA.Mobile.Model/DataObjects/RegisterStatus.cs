/*
 * Registration outcome with a success flag and separate error and success message strings.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class RegisterStatus
    {
        public string ErrorMessage { get; set; }
        public bool Success { get; set; }
        public string SuccessMessage { get; set; }
    }
}
