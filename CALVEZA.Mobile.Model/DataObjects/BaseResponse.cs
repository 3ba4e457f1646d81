/*
 * Abstract base for API responses that gives each one a Hash string, which stays null unless a
 * subclass sets it.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public abstract class BaseResponse
    {
        public string Hash { get; set; }
    }
}
