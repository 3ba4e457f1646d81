/*
 * List-row data for a news article, an IHomeContent like the other list items here. It keeps most
 * of NewsArticleDto's fields but drops content, image caption, update date and all location
 * fields, and it adds an IsFeatured flag.
 */
using System;

namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class NewsListItemDto : IHomeContent
    {
        public string ByLine { get; set; }
        public int ContentTypeId { get; set; }
        public string ContentTypeName { get; set; }
        public DateTime ExpiryDate { get; set; }
        public int Id { get; set; }
        public string ImageUrl { get; set; }
        public bool IsFeatured { get; set; }
        public string Leader { get; set; }
        public int OrganisationId { get; set; }
        public string OrganisationName { get; set; }
        public DateTime PublishedDate { get; set; }
        public string[] Tags { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
    }
}
