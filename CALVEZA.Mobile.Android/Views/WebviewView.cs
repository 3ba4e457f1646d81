/*
 * Activity that loads the view model's Url into the layout's web view once, in OnCreate. The modal
 * variant differs only in its dialog theme.
 */
using Android.App;
using Android.OS;
using Android.Webkit;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.Android.Views
{
    [Activity]
    public class WebviewView : ViewBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.WebviewView);
            FindViewById<WebView>(Resource.Id.webView).LoadUrl(((WebviewViewModel)ViewModel).Url);
        }
    }

    [Activity(Theme = "@style/AppTheme.Dialog")]
    public class ModalWebviewView : WebviewView
    {
    }
}
