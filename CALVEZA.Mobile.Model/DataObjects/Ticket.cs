/*
 * One ticket option with its type, description, image and decimal price, plus an optional
 * per-person limit that is null when no limit is given.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class Ticket
    {
        public ContentType ContentType { get; set; }
        public string Description { get; set; }
        public string TicketType { get; set; }
        public decimal Price { get; set; }
        public int? PerPersonLimit { get; set; }
        public string ImageUrl { get; set; }
        public int Id { get; set; }
    }
}
