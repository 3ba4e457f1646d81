/*
 * Displays the pending-invite screen bound to PendingInviteViewModel, with only a busy indicator
 * and a no-connection error group wired up. OnCreate sets the layout, creates the progress
 * indicator, applies the bindings and hides the action bar. The order matters because the bindings
 * look up views in the loaded layout and bind to the indicator, so both must exist before
 * ApplyBindings runs.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding.BindingContext;
using CALVEZA.Mobile.Android.Converter;
using CALVEZA.Mobile.Android.Fragments;
using CALVEZA.Mobile.Android.Helpers;
using CALVEZA.Mobile.Android.UI;
using CALVEZA.Mobile.Common;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;
namespace CALVEZA.Mobile.Android.Views.Auth
{
    [Activity(MainLauncher = false, ScreenOrientation = ScreenOrientation.Portrait)]
    public class PendingInviteView : ViewBase
    {
        private BindableProgress bindableProgress;

        protected void ApplyBindings()
        {
            var set = this.CreateBindingSet<PendingInviteView, PendingInviteViewModel>();


            set.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);
            // The layout reuses the InvitedView_Grp_Errors id for its error group, and
            // BoolVisibilityValueConverter turns IsNoInternetConnection into that group's
            // visibility.
            var errorContainer = FindViewById<LinearLayout>(Resource.Id.InvitedView_Grp_Errors);
            set.Bind(errorContainer).For(p => p.Visibility).To(vm => vm.IsNoInternetConnection)
                .WithConversion(new BoolVisibilityValueConverter(), null);
            set.Apply();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.View_PendingInvite);
            bindableProgress = new BindableProgress(this, AppResources.Waiting_General);
            ApplyBindings();

            SupportActionBar?.Hide();

        }


    }
}
