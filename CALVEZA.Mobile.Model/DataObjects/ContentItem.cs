/*
 * Full detail record for one piece of content; the event, news and organisation detail responses
 * each create one in their constructors. The constructor creates the organisation and the
 * committee member, membership and ticket arrays, so those four start non-null and the arrays are
 * empty. Location, Tags and the strings are not initialised and start null.
 */
using System;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ContentItem
    {
        public ContentItem()
        {
            this.Organisation = new Organisation();
            // Zero-length arrays let callers loop over them or read Length without a null check; a
            // deserializer or a caller can still set them to null.
            this.CommitteeMembers = new CommitteeMember[0];
            this.Memberships = new Membership[0];
            this.Tickets = new Ticket[0];
        }


        public string Byline { get; set; }

        public string CategoryName { get; set; }

        public CommitteeMember[] CommitteeMembers { get; set; }
        public string Content { get; set; }
        public ContentType ContentType { get; set; }
        public string Description { get; set; }
        public string EmailAddress { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public string FacebookUrl { get; set; }
        /// <summary>
        /// Set separately from Tickets; nothing here keeps the flag and the array in step.
        /// </summary>
        public bool HasTickets { get; set; }
        public int Id { get; set; }
        public string ImageCaption { get; set; }
        public string ImageUrl { get; set; }
        public string Leader { get; set; }
        public Location Location { get; set; }
        public Membership[] Memberships { get; set; }
        public string Name { get; set; }
        public Organisation Organisation { get; set; }
        public string OrganisationType { get; set; }
        public DateTime PublishDate { get; set; }
        public string ShortDescription { get; set; }
        public DateTime StartDate { get; set; }
        public string[] Tags { get; set; }
        public string Title { get; set; }
        public string TwitterName { get; set; }
        /// <summary>
        /// Nullable, unlike the other dates, so a missing update time stays null instead of reading
        /// as DateTime.MinValue.
        /// </summary>
        public DateTime? UpdatedDate { get; set; }
        public string Url { get; set; }
        public string WebAddress { get; set; }

        public Ticket[] Tickets { get; set; }
    }
}
