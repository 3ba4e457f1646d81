/*
 * A membership with id, description, image url, decimal price and ContentType.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class Membership
    {
        public ContentType ContentType { get; set; }
        public string Description { get; set; }
        public int Id { get; set; }
        public string ImageUrl { get; set; }
        public decimal Price { get; set; }
    }
}
