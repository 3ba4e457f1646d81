/*
 * List of event summaries that also inherits Hash; Items starts as an empty array rather than
 * null, while Hash starts null.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class EventListItemsResponse : BaseResponse
    {
        public EventListItemsResponse()
        {
            this.Items = new ContentListItem[0];
        }

        public ContentListItem[] Items { get; set; }
    }
}
