/*
 * Activity that shows the home content alone. It binds a progress indicator to IsBusy and a
 * no-connection banner to IsNoInternetConnection, and then starts the HomeViewModel loading.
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
    // the home content on its own, as the menu's Home item shows it
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class HomeView : ViewBase
    {
        private BindableProgress bindableProgress;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The layout must be set before the FindViewById call below, or that call would find
            // no banner.
            SetContentView(Resource.Layout.HomeView);
            Title = AppResources.DefaultViewTitle;

            var set = this.CreateBindingSet<HomeView, HomeViewModel>();
            bindableProgress = new BindableProgress(this, AppResources.Waiting_General);
            set.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);
            set.Bind(FindViewById<LinearLayout>(Resource.Id.noInternet)).For(p => p.Visibility).To(vm => vm.IsNoInternetConnection).WithConversion(new BoolVisibilityValueConverter(), null);
            // The bindings go live here, before InitialiseViewModel runs, so any busy or offline
            // state it sets already reaches the screen.
            set.Apply();

            ((HomeViewModel)ViewModel).InitialiseViewModel();
        }
    }
}
