/*
 * Basket outcome codes: Ok is implicitly 0 and RequirementsNotMet is explicitly 2.
 */
namespace CALVEZA.Mobile.ViewModel.Enumerations
{
    public enum BasketStatusCode
    {
        Ok,
        RequirementsNotMet = 2
    }
}
