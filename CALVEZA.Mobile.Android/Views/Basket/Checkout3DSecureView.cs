/*
 * Shows the 3-D Secure step inside a web view. It loads the view model's html with GatewayUrl as
 * the base and checks every finished page against the view model's TermUrl.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.Android.Views.Basket
{
    // posts the 3-D Secure redirect form; once the card issuer has posted its result to TermUrl and that page has loaded, the payment completes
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
            // Using GatewayUrl as the base url lets relative addresses in the html resolve against
            // the gateway.
            webView.LoadDataWithBaseURL(viewModel.GatewayUrl, viewModel.Html, "text/html", "utf-8", null);
        }

        private class TermUrlClient : WebViewClient
        {
            private readonly Checkout3DSecureViewModel viewModel;
            public TermUrlClient(Checkout3DSecureViewModel viewModel) { this.viewModel = viewModel; }

            public override void OnPageFinished(WebView view, string url)
            {
                // The match is a prefix test, so a TermUrl followed by query text still counts.
                // The invoice number comes from the same view model.
                if (url.StartsWith(viewModel.TermUrl)) viewModel.CompletePayment(viewModel.InvoiceNumber);
            }
        }
    }
}
