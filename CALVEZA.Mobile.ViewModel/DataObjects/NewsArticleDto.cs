/*
 * Full data for one news article: content, leader, by-line, image caption, tags, organisation
 * fields and location fields. PublishedDate and ExpiryDate are non-nullable, while UpdatedDate is
 * nullable, so only the update date can be absent. Latitude and Longitude are doubles with
 * HasLocation carried beside them.
 */
using System;

namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class NewsArticleDto
    {
        public string ByLine { get; set; }
        public string Content { get; set; }
        public int ContentTypeId { get; set; }
        public string ContentTypeName { get; set; }
        public DateTime ExpiryDate { get; set; }
        public bool HasLocation { get; set; }
        public int Id { get; set; }
        public string ImageCaption { get; set; }
        public string ImageUrl { get; set; }
        public double Latitude { get; set; }
        public string Leader { get; set; }
        public string LocationDescription { get; set; }
        public double Longitude { get; set; }
        public int OrganisationId { get; set; }
        public string OrganisationName { get; set; }
        public DateTime PublishedDate { get; set; }
        public string[] Tags { get; set; }
        public string Title { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public string Url { get; set; }
    }
}
