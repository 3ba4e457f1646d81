/*
 * Detail response for one organisation that also inherits Hash; Item starts as an empty
 * ContentItem.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class OrganisationsDetailResponse : BaseResponse
    {
        public OrganisationsDetailResponse()
        {
            this.Item = new ContentItem();
        }

        public ContentItem Item { get; set; }
    }
}
