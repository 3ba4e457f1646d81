/*
 * The launcher activity, shown while MvvmCross setup runs. NoHistory drops it from the back stack
 * once the first view opens.
 */
using Android.App;
using Android.Content.PM;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;

namespace CALVEZA.Mobile.Android
{
    [Activity(Label = "CALVEZA", MainLauncher = true, NoHistory = true, Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashScreen : MvxSplashScreenActivity
    {
        public SplashScreen() : base(Resource.Layout.SplashScreen)
        {
        }

        protected override void TriggerFirstNavigate()
        {
            // A launch from a link passes the link's encoded authority as the start hint, and a
            // plain launch passes null.
            Mvx.Resolve<IMvxAppStart>().Start(Intent?.Data?.EncodedAuthority);
        }
    }
}
