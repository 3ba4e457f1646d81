/*
 * Each constant is the int value of one TypeOfContent member. Because these are const, other
 * assemblies compile the number in, so after a TypeOfContent value changes they need rebuilding to
 * pick it up.
 */
namespace CALVEZA.Mobile.ViewModel.Enumerations
{
    /// <summary>
    /// The menu's content type ids (TypeOfContent) as constants for MenuViewModel's switch.
    /// </summary>
    public static class MenuContentTypes
    {
        public const int Account = (int)TypeOfContent.Account;
        public const int Basket = (int)TypeOfContent.Basket;
        public const int ElectionPost = (int)TypeOfContent.ElectionListItem;
        public const int Event = (int)TypeOfContent.EventListItem;
        public const int EventDetail = (int)TypeOfContent.EventDetail;
        public const int EventLocationServices = (int)TypeOfContent.EventLocationService;
        public const int Home = (int)TypeOfContent.Home;
        public const int Logout = (int)TypeOfContent.Logout;
        public const int MembershipHistory = (int)TypeOfContent.MembershipHistoryViewModel;
        public const int NewsArticle = (int)TypeOfContent.NewsArticle;
        public const int NewsList = (int)TypeOfContent.NewsListItem;
        /// <summary>
        /// The constant names don't match the enum names one for one. Organisation takes
        /// OrganisationListItem while OrganisationDetail takes Organisation, and ElectionPost and
        /// Scan differ from their members too.
        /// </summary>
        public const int Organisation = (int)TypeOfContent.OrganisationListItem;
        public const int OrganisationDetail = (int)TypeOfContent.Organisation;
        public const int PurchaseHistory = (int)TypeOfContent.PurchaseHistoryViewModel;
        public const int Scan = (int)TypeOfContent.QrCodeScan;
    }
}
