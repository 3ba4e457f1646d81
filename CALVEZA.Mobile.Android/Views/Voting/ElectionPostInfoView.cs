/*
 * Dialog-themed activity with no history that only shows the post-information layout. It binds
 * nothing in code and adds no handlers.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace CALVEZA.Mobile.Android.Views.Voting
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true, Theme = "@style/AppTheme.Dialog")]
    public class ElectionPostInfoView : ViewBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ElectionPostInfoView);
        }
    }
}
