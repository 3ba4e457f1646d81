/*
 * A product with an Id, a separate ProductId, a name, and decimal Price and UnitPrice.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class Product
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public int ProductId { get; set; }
        public decimal UnitPrice { get; set; }
    }
}
