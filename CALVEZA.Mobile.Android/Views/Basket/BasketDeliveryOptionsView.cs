/*
 * Follows the same pattern for delivery options. It is a portrait-only activity that inflates its
 * layout and binds its title, a busy indicator and the main layout's visibility to
 * BasketDeliveryOptionsViewModel. All of this goes through one binding set, applied at the end.
 */
using Android.App;
using Android.OS;
using Android.Views;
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
    public class BasketDeliveryOptionsView : ViewBase
    {
        private BindableProgress bindableProgress;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.BasketDeliveryOptionsView);

            var bindingSet = this.CreateBindingSet<BasketDeliveryOptionsView, BasketDeliveryOptionsViewModel>();
            bindingSet.Bind(this).For(v => v.Title).To(vm => vm.Title);
            // The progress object is kept in a field and is built with the general waiting text.
            // Its message and visibility then follow BusyMessage and IsBusy.
            bindableProgress = new BindableProgress(this, AppResources.Waiting_General);
            bindingSet.Bind(bindableProgress).For(p => p.Message).To(vm => vm.BusyMessage);
            bindingSet.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);
            var layout = FindViewById<LinearLayout>(Resource.Id.BasketCustomisationView_Screen_Main);
            // The converter turns the bool IsNoInternetConnection into a view visibility value for
            // the layout.
            bindingSet.Bind(layout).For(p => p.Visibility).To(vm => vm.IsNoInternetConnection).WithConversion(new Converter.BoolVisibilityValueConverter());
            bindingSet.Apply();
        }
    }
}
