/*
 * Summary data for an election, with poll status, status value, election type, owning organisation
 * and a featured flag. It implements IHomeContent, as do the news, event and organisation list
 * items in this folder.
 */
using CALVEZA.Mobile.Model.Enumerations;

namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class ElectionListItemDto : IHomeContent
    {
        public int ContentTypeId { get; set; }
        public string ContentTypeName { get; set; }
        public string Description { get; set; }
        public int Id { get; set; }
        public string ImageUrl { get; set; }
        public bool IsFeatured { get; set; }
        public int OrganisationId { get; set; }
        public string OrganisationName { get; set; }
        public PollingStatus PollStatus { get; set; }
        public string StatusMessage { get; set; }
        public ElectionStatusValue StatusValue { get; set; }
        public string Title { get; set; }
        public ElectionType Type { get; set; }
    }
}
