/*
 * Runs the registration screen for a user who arrived with an invite, and can be opened from links
 * using the mslmobile-invite scheme. OnCreate loads the layout, builds the progress indicator,
 * binds the screen to InvitedViewModel, then reads an invite code from the launching link. When a
 * code is found, it is written into the view model and the code entry field is hidden, so the user
 * does not have to type it.
 */
using System;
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
    /// <summary>
    /// The intent filter lets a browser or another app open this activity for a VIEW link with the
    /// mslmobile-invite scheme, and that link carries the invite code read in OnCreate.
    /// </summary>
    [Activity(MainLauncher = false, ScreenOrientation = ScreenOrientation.Portrait)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable}, DataScheme = "mslmobile-invite")]
    public class InvitedView : ViewBase
    {
        private readonly DatePickerDisplayFragment frag = new DatePickerDisplayFragment();
        private BindableProgress bindableProgress;

        protected void ApplyBindings()
        {
            var set = this.CreateBindingSet<InvitedView, InvitedViewModel>();

            set.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);
            var generalError = FindViewById<TextView>(Resource.Id.InvitedView_Txt_Title);
            // The converter parameter GeneralError selects which entry of ErrorMessages drives the
            // title's text and its visibility.
            set.Bind(generalError).For(p => p.Text).To(vm => vm.ErrorMessages).WithConversion(new ErrorDictionaryToStringConverter(), "GeneralError");
            set.Bind(generalError).For(p => p.Visibility).To(vm => vm.ErrorMessages).WithConversion(new ErrorDictionaryToVisibilityConverter(), "GeneralError");
            var errorContainer = FindViewById<LinearLayout>(Resource.Id.InvitedView_Grp_Errors);
            set.Bind(errorContainer).For(p => p.Visibility).To(vm => vm.IsNoInternetConnection)
                .WithConversion(new BoolVisibilityValueConverter(), null);
            // Each error label id is paired with a key string naming the view model field it
            // reports on.
            this.BindError(set, Resource.Id.InvitedView_Txt_Mobile_Error, "MobileNumber");
            this.BindError(set, Resource.Id.InvitedView_Txt_PIN_Error, "Pin");
            this.BindError(set, Resource.Id.InvitedView_Txt_PIN_Confirm_Error, "ConfirmPin");
            this.BindError(set, Resource.Id.InvitedView_Txt_InviteCode_Error, "PreRegistrationCode");
            set.Apply();
        }

        protected void FragOnFragmentDateTimeChanged(object sender, EventArgs eventArgs)
        {

        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.View_Invited);
            // The indicator must exist before ApplyBindings binds to it, and SetContentView must
            // come first so the FindViewById calls inside the bindings find the views.
            bindableProgress = new BindableProgress(this, AppResources.Waiting_General);
            ApplyBindings();
           
            string inviteCode = Intent?.Data?.EncodedAuthority;
            if (!string.IsNullOrEmpty(inviteCode))
            {
                ((InvitedViewModel)ViewModel).PreRegistrationCode = inviteCode;
                ((InvitedViewModel)ViewModel).ShowRegistrationCodeField = false;
            }
          
            SupportActionBar?.Hide();

        }


        protected override void OnDestroy()
        {
            frag.FragmentDateTimeChanged -= FragOnFragmentDateTimeChanged;
            base.OnDestroy();
        }


    }
}
