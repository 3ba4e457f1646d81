/*
 * Detail response for one event; the constructor creates an empty ContentItem, so Item starts
 * non-null.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class EventDetailResponse
    {
        public EventDetailResponse()
        {
            this.Item = new ContentItem();
        }

        public ContentItem Item { get; set; }
    }
}
