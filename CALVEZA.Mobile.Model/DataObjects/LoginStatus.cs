/*
 * Success flag and error message string for a login attempt.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class LoginStatus
    {
        public string ErrorMessage { get; set; }
        public bool Success { get; set; }
    }
}
