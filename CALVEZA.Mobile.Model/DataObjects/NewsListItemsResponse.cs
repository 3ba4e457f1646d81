/*
 * News summary list that also inherits Hash; Items starts as an empty array, while Hash stays
 * null.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class NewsListItemsResponse : BaseResponse
    {

        public NewsListItemsResponse()
        {
            this.Items = new ContentListItem[0];
        }
        public ContentListItem[] Items { get; set; }
    }
}
