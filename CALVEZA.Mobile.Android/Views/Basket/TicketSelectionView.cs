/*
 * The ticket selection screen binds a progress dialog to BusyMessage and IsBusy, and shows the
 * internet error panel while IsNoInternetConnection is true.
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
    public class TicketSelectionView : ViewBase
    {
        private BindableProgress bindableProgress;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.TicketSelectionView);

            var set = this.CreateBindingSet<TicketSelectionView, TicketSelectionViewModel>();
            bindableProgress = new BindableProgress(this, AppResources.Waiting_General);
            // Once Apply runs, this binding replaces the general waiting text that was passed to
            // the constructor.
            set.Bind(bindableProgress).For(p => p.Message).To(vm => vm.BusyMessage);
            set.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);
            // BoolVisibilityValueConverter turns true into Visible and false into Gone, so the
            // panel takes no space while the device is connected.
            set.Bind(FindViewById<LinearLayout>(Resource.Id.layoutInternetError)).For(p => p.Visibility).To(vm => vm.IsNoInternetConnection).WithConversion(new BoolVisibilityValueConverter());
            set.Apply();
        }
    }
}
