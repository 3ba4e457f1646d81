/*
 * One delivery option offered for fulfilment, tied to a product id and unit price.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class AvailableDeliveryOption
    {
        public string Description { get; set; }
        public int ProductId { get; set; }
        public double UnitPrice { get; set; }
    }
}
