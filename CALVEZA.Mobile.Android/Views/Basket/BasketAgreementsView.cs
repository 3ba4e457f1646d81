/*
 * Shows the basket agreements screen as a thin view over BasketAgreementsViewModel. OnCreate sets
 * the layout and then binds the title, the busy indicator and the offline banner in one binding
 * set that is applied at the end.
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
    public class BasketAgreementsView : ViewBase
    {
        #region Private Fields
        private BindableProgress bindableProgress;
        #endregion

        #region Protected Members
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The layout must be set first, or FindViewById below returns null for the internet
            // error layout.
            this.SetContentView(Resource.Layout.basketagreements);

            //Setup Bindings
            var set = this.CreateBindingSet<BasketAgreementsView, BasketAgreementsViewModel>();

            set.Bind(this).For(p => p.Title).To(vm => vm.Title);

            //Busy Indicator
            this.bindableProgress = new BindableProgress(this, AppResources.Waiting_General);
            // Binding Message lets the view model's BusyMessage replace the general waiting text
            // passed to the constructor.
            set.Bind(this.bindableProgress).For(p => p.Message).To(vm => vm.BusyMessage);
            set.Bind(this.bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);

            //Internet Error
            var layoutInternetError = FindViewById<LinearLayout>(Resource.Id.layoutInternetError);
            // The converter turns IsNoInternetConnection into the banner's Visibility, so the
            // banner shows while the view model reports no connection.
            set.Bind(layoutInternetError).For(p => p.Visibility).To(vm => vm.IsNoInternetConnection).WithConversion(new BoolVisibilityValueConverter());

            // None of the bindings above take effect until Apply runs.
            set.Apply();
        }
        #endregion
    }
}
