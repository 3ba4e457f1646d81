/*
 * Summary record for one entry in content lists such as the home, event, news and organisation
 * lists. Unlike ContentItem, its constructor also creates ContentType, Organisation, Location,
 * Polling and Status objects, so these nested objects start non-null with default field values.
 * The arrays and strings are not initialised and start null.
 */
using CALVEZA.Mobile.Model.Enumerations;
using System;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ContentListItem
    {
        public ContentListItem()
        {
            this.ContentType = new ContentType();
            this.Organisation = new Organisation();
            this.Location = new Location();
            this.Polling = new Polling();
            // Status starts as an ElectionStatus whose Value is the zero member of
            // ElectionStatusValue and whose Message is null.
            this.Status = new ElectionStatus();
        }

        public string ByLine { get; set; }

        public string CategoryName { get; set; }

        public ContentType ContentType { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The dates are not nullable, so an absent EndDate, ExpiryDate, PublishDate or StartDate
        /// reads as DateTime.MinValue.
        /// </summary>
        public DateTime EndDate { get; set; }

        public DateTime ExpiryDate { get; set; }

        public bool HasTickets { get; set; }

        public int Id { get; set; }

        public string ImageUrl { get; set; }

        public string Leader { get; set; }

        public Location Location { get; set; }

        public string Name { get; set; }

        public Organisation Organisation { get; set; }

        public string OrganisationType { get; set; }

        public Polling Polling { get; set; }

        public DateTime PublishDate { get; set; }

        public string ShortDescription { get; set; }

        public DateTime StartDate { get; set; }

        public string[] Tags { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// An enum the constructor does not set, so it holds its zero value until it is assigned.
        /// </summary>
        public ElectionType Type { get; set; }

        public string Url { get; set; }

        public ElectionStatus Status { get; set; }

        public string TicketAvailabilityMessage { get; set; }
    }
}
