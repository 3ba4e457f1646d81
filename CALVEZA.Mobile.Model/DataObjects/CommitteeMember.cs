/*
 * A committee member's id, first and last name, role and image url, tagged with a ContentType.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class CommitteeMember
    {
        public ContentType ContentType { get; set; }
        public string FirstName { get; set; }
        public int Id { get; set; }
        public string ImageUrl { get; set; }
        public string LastName { get; set; }
        public string Role { get; set; }
    }
}
