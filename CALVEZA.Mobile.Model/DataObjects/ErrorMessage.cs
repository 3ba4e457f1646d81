/*
 * Wraps a single message string that describes an error.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ErrorMessage
    {
        public string Message { get; set; }
    }
}
