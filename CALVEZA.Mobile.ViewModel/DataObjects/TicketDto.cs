namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class TicketDto
    {
        public int ContentTypeId { get; set; }
        public string ContentTypeName { get; set; }
        public string Description { get; set; }
        public int Id { get; set; }
        public string ImageUrl { get; set; }
        public int? PerPersonLimit { get; set; }
        public decimal Price { get; set; }
    }
}
