/*
 * Plain settable data for one committee member: first and last name, role, image URL, id, and
 * content-type id and name. It has no logic of its own.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class CommitteeMemberDto
    {
        public int ContentTypeId { get; set; }
        public string ContentTypeName { get; set; }
        public string FirstName { get; set; }
        public int Id { get; set; }
        public string ImageUrl { get; set; }
        public string LastName { get; set; }
        public string Role { get; set; }
    }
}
