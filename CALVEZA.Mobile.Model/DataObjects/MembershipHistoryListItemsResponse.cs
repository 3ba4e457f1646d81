/*
 * Membership history list that also inherits Hash; Memberships starts as an empty array, so
 * callers can loop over it before it is filled.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class MembershipHistoryListItemsResponse : BaseResponse
    {
        public MembershipHistoryListItemsResponse()
        {
            this.Memberships = new MembershipHistoryListItem[0];
        }

        public MembershipHistoryListItem[] Memberships { get; set; }
    }
}
