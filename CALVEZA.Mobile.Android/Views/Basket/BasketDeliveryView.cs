/*
 * Drives the basket delivery details form as a portrait-only activity. Its title, busy indicator
 * and main layout visibility bind to BasketDeliveryViewModel. Each error view is tied to a key
 * through BindError before the single binding set is applied.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content.PM;
using Cirrious.MvvmCross.Binding.BindingContext;
using CALVEZA.Mobile.Android.UI;
using CALVEZA.Mobile.ViewModel.Core;
using System;
using CALVEZA.Mobile.Common.Resources;

namespace CALVEZA.Mobile.Android.Views.Basket
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class BasketDeliveryView : ViewBase
    {
        private BindableProgress bindableProgress;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.BasketDeliveryDetailsView);

            var bindingSet = this.CreateBindingSet<BasketDeliveryView, BasketDeliveryViewModel>();
            bindingSet.Bind(this).For(v => v.Title).To(vm => vm.Title);
            bindableProgress = new BindableProgress(this, AppResources.Waiting_General);
            bindingSet.Bind(bindableProgress).For(p => p.Message).To(vm => vm.BusyMessage);
            bindingSet.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);
            var layout = FindViewById<LinearLayout>(Resource.Id.BasketCustomisationView_Screen_Main);
            bindingSet.Bind(layout).For(p => p.Visibility).To(vm => vm.IsNoInternetConnection).WithConversion(new Converter.BoolVisibilityValueConverter());

            // Each call passes the shared binding set, an error view id and a key string. The keys
            // are plain strings, so renaming a view model property will not rename them.
            this.BindError(bindingSet, Resource.Id.delivery_screen_name_error, "Name");
            this.BindError(bindingSet, Resource.Id.delivery_screen_flat_error, "AddressLine1");
            this.BindError(bindingSet, Resource.Id.delivery_screen_address_line1_error, "AddressLine2");
            this.BindError(bindingSet, Resource.Id.delivery_screen_address_line2_error, "AddressLine3");
            this.BindError(bindingSet, Resource.Id.delivery_screen_postcode_error, "Postcode");
            this.BindError(bindingSet, Resource.Id.delivery_screen_country_error, "Country");
            this.BindError(bindingSet, Resource.Id.delivery_screen_error, "GeneralError");
            // Applied after the BindError calls, so anything they add to the set is applied
            // together with the other bindings.
            bindingSet.Apply();
        }
    }
}
