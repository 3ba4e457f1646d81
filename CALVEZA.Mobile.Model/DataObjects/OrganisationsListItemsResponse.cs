/*
 * Organisation summary list that also inherits Hash; Items starts as a zero-length array rather
 * than null.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class OrganisationsListItemsResponse : BaseResponse
    {

        public OrganisationsListItemsResponse()
        {
            this.Items = new ContentListItem[0];
        }

        public ContentListItem[] Items { get; set; }
    }
}
