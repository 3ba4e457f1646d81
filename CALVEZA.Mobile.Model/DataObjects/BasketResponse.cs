/*
 * Wraps a basket with a flag saying whether the request succeeded.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class BasketResponse
    {
        public bool IsSuccess { get; set; }
        public Basket Basket { get; set; }
    }
}
