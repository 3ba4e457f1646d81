/*
 * Content and screen kinds with fixed numeric values, declared out of numeric order. Home is
 * -1000, away from the 1 to 18 range the other members use. Because every value is explicit,
 * reordering the members changes nothing.
 */
namespace CALVEZA.Mobile.ViewModel.Enumerations
{
    public enum TypeOfContent
    {
        Home = -1000,
        Logout = 15,
        Basket = 11,
        Account = 10,
        PurchaseHistoryViewModel = 12,
        QrCodeScan = 14,
        MembershipHistoryViewModel = 13,
        EventLocationService = 16,
        NewsArticle = 1,
        EventDetail = 2,
        Organisation = 3,
        NewsListItem = 4,
        EventListItem = 5,
        OrganisationListItem = 6,
        ElectionListItem = 17,
        Election = 18,
    }
}
