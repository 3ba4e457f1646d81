/*
 * Splash activity with no history, so Back never returns to it; it hides the action bar when there
 * is one.
 */
using Android.App;
using Android.OS;

namespace CALVEZA.Mobile.Android.Views
{
    [Activity(NoHistory = true)]
    public class SplashScreenView : ViewBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.SplashScreen);
            SupportActionBar?.Hide();
        }
    }
}
