/*
 * The checkout form screen ties its busy dialog and internet error panel to the view model. The
 * general error label and each billing field are tied through BindError to a named error key.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using CALVEZA.Mobile.Android.Converter;
using CALVEZA.Mobile.Android.UI;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.Android.Views.Basket
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class CheckoutView : ViewBase
    {
        private BindableProgress bindableProgress;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.CheckoutView);

            var set = this.CreateBindingSet<CheckoutView, CheckoutViewModel>();
            bindableProgress = new BindableProgress(this, AppResources.Waiting_General);
            // The dialog text follows BusyMessage once Apply runs, which replaces the general
            // waiting text.
            set.Bind(bindableProgress).For(p => p.Message).To(vm => vm.BusyMessage);
            set.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);
            // A true IsNoInternetConnection makes the error panel Visible, and false makes it
            // Gone.
            set.Bind(FindViewById<LinearLayout>(Resource.Id.layoutInternetError)).For(p => p.Visibility).To(vm => vm.IsNoInternetConnection).WithConversion(new BoolVisibilityValueConverter());
            // Each call pairs a view id with an error key given as a plain string, so a key
            // renamed in the view model needs the same change here.
            BindError(set, Resource.Id.txtGeneralError, "GeneralError");
            BindError(set, Resource.Id.billingFirstName, "FirstName");
            BindError(set, Resource.Id.billingLastName, "LastName");
            BindError(set, Resource.Id.billingEmail, "Email");
            BindError(set, Resource.Id.line1, "AddressLine1");
            BindError(set, Resource.Id.billingCity, "City");
            BindError(set, Resource.Id.postcode, "Postcode");
            set.Apply();
        }
    }
}
