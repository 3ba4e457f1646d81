using Android.App;
using Android.Content.PM;
using Android.OS;

namespace CALVEZA.Mobile.Android.Views.Account
{
    // a message with OK (PopUpViewModel), shown over the screen that asked for it
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true, Theme = "@style/AppTheme.Dialog")]
    public class PopUpView : ViewBase
    {
        /// <summary>
        /// NoHistory removes this screen from the back stack once another opens, so it is never
        /// returned to.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.PopUpView);
        }
    }
}
