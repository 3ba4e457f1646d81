/*
 * Empty marker interface, implemented by CustomisationDto, CustomisationSectionHeader and
 * CustomisationHorizontalRule.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public interface ICustomisationListItem
    {
    }
}
