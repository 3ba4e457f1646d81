/*
 * List-row data for an organisation, an IHomeContent like the other list items here, with name,
 * category, type, short description, image URL and a featured flag.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class OrganisationListItemDto : IHomeContent
    {
        public string CategoryName { get; set; }
        public int ContentTypeId { get; set; }
        public string ContentTypeName { get; set; }
        public int Id { get; set; }
        public string ImageUrl { get; set; }
        public bool IsFeatured { get; set; }
        public string Name { get; set; }
        public string OrganisationType { get; set; }
        public string ShortDescription { get; set; }
    }
}
