/*
 * Request that carries the array of basket items to synchronise.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class SynchroniseBasketRequest
    {
        public BasketRequestItem[] Items { get; set; }
    }
}
