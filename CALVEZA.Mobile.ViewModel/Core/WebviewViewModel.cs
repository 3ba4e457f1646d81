/*
 * Exposes one Url for a web view screen, set by Init from the ParameterValue of the
 * ParameterString passed on navigation; ModalWebviewViewModel reuses it unchanged.
 */
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class WebviewViewModel : ViewModelBase
    {
        private string url;

        public WebviewViewModel(ILog log, IAppSettings appSettings, ICache cache)
            : base(log, appSettings, cache)
        {
        }

        public string Url
        {
            get { return url; }
            set { this.RaiseAndSetIfChanged(ref url, value); }
        }

        public void Init(ParameterString parameter)
        {
            Url = parameter.ParameterValue;
        }
    }
}
