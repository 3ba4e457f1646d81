/*
 * Shows the basket collection screen over BasketCollectionViewModel. After the layout is set, one
 * binding set ties the activity title, the progress dialog's message and visibility, and the
 * no-internet banner to the view model, and it is applied last.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using CALVEZA.Mobile.Android.Converter;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;
using CALVEZA.Mobile.Android.UI;
using Cirrious.MvvmCross.Binding.BindingContext;

namespace CALVEZA.Mobile.Android.Views.Basket
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class BasketCollectionView : ViewBase
    {
        #region Private Fields
        private BindableProgress bindableProgress;
        #endregion

        #region Protected Members
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // SetContentView has to come before the FindViewById lookup of layoutInternetError.
            this.SetContentView(Resource.Layout.basketcollection);

            //Setup Bindings
            var set = this.CreateBindingSet<BasketCollectionView, BasketCollectionViewModel>();

            set.Bind(this).For(p => p.Title).To(vm => vm.Title);

            //Busy Indicator
            this.bindableProgress = new BindableProgress(this, AppResources.Waiting_General);
            // The constructor's general waiting text serves as the initial message until
            // BusyMessage is bound.
            set.Bind(this.bindableProgress).For(p => p.Message).To(vm => vm.BusyMessage);
            set.Bind(this.bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);

            //Internet Error
            var layoutInternetError = FindViewById<LinearLayout>(Resource.Id.layoutInternetError);
            // The banner's Visibility follows IsNoInternetConnection through the
            // bool-to-visibility converter.
            set.Bind(layoutInternetError).For(p => p.Visibility).To(vm => vm.IsNoInternetConnection).WithConversion(new BoolVisibilityValueConverter());

            // Apply activates every binding declared in the set at once.
            set.Apply();
        }
        #endregion
    }
}
