/*
 * Detail response for one news article; Item starts as an empty ContentItem, so it is non-null
 * until it is replaced.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class NewsArticleResponse
    {
        public NewsArticleResponse()
        {
            this.Item = new ContentItem();
        }

        public ContentItem Item { get; set; }
    }
}
