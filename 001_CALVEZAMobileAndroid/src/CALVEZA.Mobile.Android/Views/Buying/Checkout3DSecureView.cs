using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.Android.Views.Basket
{
    // posts the 3-D Secure redirect form; the card issuer's return to TermUrl completes the payment
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class Checkout3DSecureView : ViewBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.WebviewView);
            var viewModel = (Checkout3DSecureViewModel)ViewModel;
            var webView = FindViewById<WebView>(Resource.Id.webView);
            webView.SetWebViewClient(new TermUrlClient(viewModel));
            webView.LoadDataWithBaseURL(viewModel.GatewayUrl, viewModel.Html, "text/html", "utf-8", null);
        }

        private class TermUrlClient : WebViewClient
        {
            private readonly Checkout3DSecureViewModel viewModel;
            public TermUrlClient(Checkout3DSecureViewModel viewModel) { this.viewModel = viewModel; }

            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                if (!url.StartsWith(viewModel.TermUrl)) return false;
                viewModel.CompletePayment(viewModel.InvoiceNumber);
                return true;
            }
        }
    }
}
