/*
 * A product id and quantity pair, the short form of a basket line.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class BasketRequestItem
    {
        public int ProductId { get; set; }
        public int Qty { get; set; }
    }
}
