/*
 * Separate type with no members of its own; Url and Init come unchanged from WebviewViewModel.
 */
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model.DataObjects;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class ModalWebviewViewModel : WebviewViewModel
    {
        public ModalWebviewViewModel(ILog log, IAppSettings appSettings, ICache cache)
            : base(log, appSettings, cache)
        {
        }
    }
}
