/*
 * The nearby events screen has a busy dialog that starts with the GPS search text and then follows
 * BusyMessage and IsBusy. A no-internet panel follows IsNoInternetConnection, and a refresh button
 * reruns LoadCommand.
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

namespace CALVEZA.Mobile.Android.Views.Content
{
    // events near the phone: the list comes when the location watcher reports the phone's position
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class EventLocationServicesView : ViewBase
    {
        private BindableProgress bindableProgress;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.EventLocationServicesView);

            var set = this.CreateBindingSet<EventLocationServicesView, EventLocationServicesViewModel>();
            // Gps_Search is the dialog text only until Apply binds Message to BusyMessage.
            bindableProgress = new BindableProgress(this, AppResources.Gps_Search);
            set.Bind(bindableProgress).For(p => p.Message).To(vm => vm.BusyMessage);
            set.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);
            // The converter uses no parameter, so null is passed explicitly.
            set.Bind(FindViewById<LinearLayout>(Resource.Id.noInternet)).For(p => p.Visibility).To(vm => vm.IsNoInternetConnection).WithConversion(new BoolVisibilityValueConverter(), null);
            set.Apply();

            // Refresh passes true to LoadCommand. The cast assumes the bound view model is an
            // EventLocationServicesViewModel.
            FindViewById<Button>(Resource.Id.eventsNearRefresh).Click += delegate { ((EventLocationServicesViewModel)ViewModel).LoadCommand.Execute(true); };
        }
    }
}
