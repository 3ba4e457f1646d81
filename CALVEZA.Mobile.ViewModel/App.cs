/*
 * Registers the app's services and picks the first screen at startup. Initialize maps each service
 * interface to its implementation in the MvvmCross container, so models and view models resolve
 * them by interface. It then hands CustomAppStart to the framework, which calls Start with an
 * optional hint to choose between the splash screen and the invited screen.
 */
using Cirrious.MvvmCross.ViewModels;
using Cirrious.CrossCore;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.Core;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.Core;
using CALVEZA.Mobile.ViewModel.Service;

namespace CALVEZA.Mobile.ViewModel
{
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            // Lazy registration builds each implementation only when it is first resolved, and
            // every later resolve returns that same instance. The order of these lines therefore
            // does not fix construction order.
            Mvx.LazyConstructAndRegisterSingleton<ICache, AkavacheCache>();
            Mvx.LazyConstructAndRegisterSingleton<ILog, LogDefault>();
            Mvx.LazyConstructAndRegisterSingleton<IAppSettings, AppSettings>();
            Mvx.LazyConstructAndRegisterSingleton<IWebService, RefitWebService>();
            Mvx.LazyConstructAndRegisterSingleton<ISampleModel, SampleModel>();
            Mvx.LazyConstructAndRegisterSingleton<IMemberModel, MemberModel>();
            Mvx.LazyConstructAndRegisterSingleton<IElectionModel, ElectionModel>();
            Mvx.LazyConstructAndRegisterSingleton<IEventModel, EventModel>();
            Mvx.LazyConstructAndRegisterSingleton<INewsModel, NewsModel>();
            Mvx.LazyConstructAndRegisterSingleton<IOrganisationModel, OrganisationModel>();
            Mvx.LazyConstructAndRegisterSingleton<IApplicationModel, ApplicationModel>();
            Mvx.LazyConstructAndRegisterSingleton<IBasketModel, BasketModel>();
            Mvx.LazyConstructAndRegisterSingleton<IPushRegistrationService, PushRegistrationService>();

            // Unlike the lines above, this builds the location service at once, during Initialize.
            // Any interface its constructor asks for must already be registered above this line.
            Mvx.ConstructAndRegisterSingleton<ILocationService, LocationService>();

            RegisterAppStart(new CustomAppStart());
        }
    }

    public class CustomAppStart : MvxNavigatingObject, IMvxAppStart
    {
        public void Start(object hint = null)
        {
            if (hint == null)
            {
                ShowViewModel<SplashScreenViewModel>();
            }
            else
            {
                // A non-null hint must be a string or the cast throws. The anonymous object's code
                // property reaches InvitedViewModel as a navigation parameter named code.
                ShowViewModel<InvitedViewModel>(new { code = (string)hint });
            }
        }
    }
}
