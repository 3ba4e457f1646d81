/*
 * One line of a basket: product id and name, quantity, unit price and line total, with a status,
 * status message and product type.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class BasketItem
    {
        public decimal LineTotal { get; set; }
        public int ProductId { get; set; }

        public string ProductName { get; set; }

        public int Qty { get; set; }

        public int Status { get; set; }

        public string StatusMessage { get; set; }

        public decimal UnitPrice { get; set; }

        public BasketItemType ProductType { get; set; }
    }
}
