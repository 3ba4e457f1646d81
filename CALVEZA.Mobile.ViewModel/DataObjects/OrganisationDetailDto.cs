/*
 * Full data for one organisation: descriptive text, contact and social fields, a
 * CommitteeMemberDto array and a MembershipDto array. HasMemberships is set separately from the
 * Memberships array, and nothing here keeps the two in step. Both arrays are null unless filled.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class OrganisationDetailDto
    {
        public string CategoryName { get; set; }
        public CommitteeMemberDto[] CommitteeMembers { get; set; }
        public string Content { get; set; }
        public int ContentTypeId { get; set; }
        public string ContentTypeName { get; set; }
        public string EmailAddress { get; set; }
        public string FacebookUrl { get; set; }
        public bool HasMemberships { get; set; }
        public int Id { get; set; }
        public string ImageUrl { get; set; }
        public MembershipDto[] Memberships { get; set; }
        public string Name { get; set; }
        public string OrganisationType { get; set; }
        public string ShortDescription { get; set; }
        public string TwitterName { get; set; }
        public string WebAddress { get; set; }
    }
}
