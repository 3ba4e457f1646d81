/*
 * Empty interface with no members, so an implementer need supply nothing.
 */
namespace CALVEZA.Mobile.ViewModel.Service
{
    public interface ILocationService
    {
    }
}
