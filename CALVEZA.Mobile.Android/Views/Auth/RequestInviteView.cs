/*
 * Shows the screen where a user asks for an invite by email, bound to RequestInviteViewModel. The
 * bindings carry the busy state and its message to the progress indicator, and a general error to
 * the title text. They also send the email field's error to its label and the connection state to
 * the error group. SingleTask launch mode keeps at most one instance of this activity in its task,
 * so starting it again reuses the existing instance.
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
    [Activity(ScreenOrientation = ScreenOrientation.Portrait , LaunchMode = LaunchMode.SingleTask )]
    public class RequestInviteView : ViewBase
    {
        private BindableProgress bindableProgress;

        protected void ApplyBindings()
        {
            var set = this.CreateBindingSet<RequestInviteView, RequestInviteViewModel>();

            // Unlike the other auth screens, the indicator's text follows BusyMessage rather than
            // staying at the Waiting_General text passed in OnCreate.
            set.Bind(bindableProgress).For(p => p.Message).To(vm => vm.BusyMessage);
            set.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);
            var errorContainer = FindViewById<LinearLayout>(Resource.Id.InvitedView_Grp_Errors);
            set.Bind(errorContainer).For(p => p.Visibility).To(vm => vm.IsNoInternetConnection)
                .WithConversion(new BoolVisibilityValueConverter(), null);
            var generalError = FindViewById<TextView>(Resource.Id.InvitedView_Txt_Title);
            set.Bind(generalError).For(p => p.Text).To(vm => vm.ErrorMessages).WithConversion(new ErrorDictionaryToStringConverter(), "GeneralError");
            set.Bind(generalError).For(p => p.Visibility).To(vm => vm.ErrorMessages).WithConversion(new ErrorDictionaryToVisibilityConverter(), "GeneralError");
            this.BindError(set, Resource.Id.RequestInviteView_Txt_Email_Error, "EmailAddress");
            set.Apply();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.View_RequestInvite);
            bindableProgress = new BindableProgress(this, AppResources.Waiting_General);
            ApplyBindings();
           

            SupportActionBar?.Hide();

        }


    }
}
