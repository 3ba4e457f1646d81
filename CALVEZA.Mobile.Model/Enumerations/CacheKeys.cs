/*
 * Names local cache entries; MemberModel uses the ToString() of these values, such as "Purchases"
 * or "MemberDetails", as keys for its cached API responses.
 */
namespace CALVEZA.Mobile.Model.Enumerations
{
    public enum CacheKeys
    {
        Unknown,
        DeviceGuid,
        SessionId,
        Settings,
        DeviceNeedsVerification,
        Menu,
        HomeContent,
        EventsListItem,
        OrganisationsListItem,
        NewsListItem,
        Basket,
        GeoLocationEvents,
        Memberships,
        Purchases,
        MemberDetails,
        ElectionListItem,
        Countries,
    }
}
