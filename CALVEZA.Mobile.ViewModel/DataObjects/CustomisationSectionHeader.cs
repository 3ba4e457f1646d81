/*
 * ICustomisationListItem entry that carries only a header title string.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class CustomisationSectionHeader : ICustomisationListItem
    {
        public string HeaderTitle { get; set; }
    }
}
