/*
 * Home response whose constructor sets empty defaults: no items, a blank featured item and an
 * empty Hash.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class HomeResponse : BaseResponse
    {

        public HomeResponse()
        {
            this.Items = new ContentListItem[0];
            this.Featured = new ContentListItem();
            // Hash starts as an empty string instead of the null that BaseResponse leaves, so it
            // can be read or compared without a null check.
            this.Hash = string.Empty;
        }

        public ContentListItem Featured { get; set; }

        public ContentListItem[] Items { get; set; }
    }
}
