/*
 * Marker entry of the ICustomisationListItem kind that carries no data at all.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class CustomisationHorizontalRule : ICustomisationListItem
    {
    }
}
