/*
 * Activity hosting the home content and the menu together. It binds its title to ViewTitle, starts
 * both child view models after the bindings go live, and on destroy unhooks their connectivity
 * handlers.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Cirrious.MvvmCross.Binding.BindingContext;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.Android.Views
{
    // the home content and the menu, as RootViewModel holds them
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class RootView : ViewBase
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.RootView);

            var set = this.CreateBindingSet<RootView, RootViewModel>();
            set.Bind(this).For(v => v.Title).To(vm => vm.ViewTitle);
            set.Apply();

            var viewModel = (RootViewModel)ViewModel;
            viewModel.Home.InitialiseViewModel();
            viewModel.Menu.InitialiseViewModel();
        }

        protected override void OnDestroy()
        {
            var viewModel = (RootViewModel)ViewModel;
            // The children are released before base.OnDestroy, whose ViewBase override then
            // releases the root view model's own handler.
            viewModel.Home.ReleaseConnectivityChanged();
            viewModel.Menu.ReleaseConnectivityChanged();
            base.OnDestroy();
        }
    }
}
