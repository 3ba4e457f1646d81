/*
 * Full data for one event: body content, tags, a TicketDto array, start, end and published dates,
 * organisation fields and location fields.
 */
using System;

namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class EventDetailDto
    {
        public string Content { get; set; }
        public int ContentTypeId { get; set; }
        public string ContentTypeName { get; set; }
        public string Description { get; set; }
        public decimal Distance { get; set; }
        public DateTime EndDate { get; set; }
        public bool HasDistance { get; set; }
        public bool HasLocation { get; set; }
        public bool HasTickets { get; set; }
        public int Id { get; set; }
        public string ImageUrl { get; set; }
        /// <summary>
        /// Latitude and Longitude are plain doubles with no null form, and HasLocation is carried
        /// beside them; likewise Distance is a decimal with HasDistance beside it.
        /// </summary>
        public double Latitude { get; set; }
        public string LocationDescription { get; set; }
        public double Longitude { get; set; }
        public int OrganisationId { get; set; }
        public string OrganisationName { get; set; }
        public DateTime PublishedDate { get; set; }
        public DateTime StartDate { get; set; }
        public string[] Tags { get; set; }
        public TicketDto[] Tickets { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
    }
}
