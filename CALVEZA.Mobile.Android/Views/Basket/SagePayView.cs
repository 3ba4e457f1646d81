/*
 * The payment page screen opens the view model's PaymentUrl in a web view. Completion is left to
 * the user's tap on the done button, which calls CompletePayment.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.Android.Views.Basket
{
    // the payment page; "I have paid" hands on to the checkout's completion
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class SagePayView : ViewBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.SagePayView);
            var viewModel = (SagePayViewModel)ViewModel;
            FindViewById<WebView>(Resource.Id.webView).LoadUrl(viewModel.PaymentUrl);
            // The handler captures the view model that was cast once above.
            FindViewById<Button>(Resource.Id.paymentDone).Click += (sender, e) => viewModel.CompletePayment();
        }
    }
}
