/*
 * A member's name, email address, student id and postal Address.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class MemberDetailsResponse
    {
        public string EmailAddress { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Address PostalAddress { get; set; }
        public string StudentId { get; set; }
    }
}
