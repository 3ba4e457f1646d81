/*
 * MvvmCross start-up for Android. It creates the shared App and, in the first-chance step,
 * registers the platform services as singletons, so view models resolve these Android versions
 * through their interfaces.
 */
using Android.Content;
using Acr.MvvmCross.Plugins.BarCodeScanner;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Platform;
using Cirrious.MvvmCross.Plugins.Location;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Android.Services;
using CALVEZA.Mobile.Common;
using CALVEZA.Mobile.ViewModel;

namespace CALVEZA.Mobile.Android
{
    public class Setup : MvxAndroidSetup
    {
        public Setup(Context applicationContext) : base(applicationContext)
        {
        }

        protected override MvxApplication CreateApp()
        {
            return new App();
        }

        protected override void InitializeFirstChance()
        {
            Mvx.RegisterSingleton<IMvxLocationWatcher>(new MvxLocationWatcher());
            Mvx.RegisterSingleton<IBarCodeService>(new BarCodeService());
            Mvx.RegisterSingleton<IDeviceInformation>(new DeviceInformation());
            // These services take the application context, which outlives any screen. Android
            // requires the NewTask flag when an activity is started from a non-activity context,
            // which is why each task adds that flag.
            Mvx.RegisterSingleton<ICalendarTask>(new CalendarTask(ApplicationContext));
            Mvx.RegisterSingleton<IComposeEmailTask>(new ComposeEmailTask(ApplicationContext));
            Mvx.RegisterSingleton<IShareTask>(new ShareTask(ApplicationContext));
        }
    }
}
