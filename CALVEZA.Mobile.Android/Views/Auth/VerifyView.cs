/*
 * Shows the verification screen and, when a link matching the intent filter opens it, takes the
 * code from the link and starts validation at once. OnCreate sets the layout, creates the progress
 * indicator, binds the view to VerifyViewModel, then passes the code to the view model and runs
 * its validate command.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using CALVEZA.Mobile.Android.Converter;
using CALVEZA.Mobile.Android.UI;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;
using Cirrious.MvvmCross.Binding.BindingContext;


namespace CALVEZA.Mobile.Android.Views.Auth
{
    /// <summary>
    /// The intent filter lets a browsable VIEW link with this scheme start the activity, which is
    /// how a code reaches Intent.Data below.
    /// </summary>
    [Activity(MainLauncher = false, ScreenOrientation = ScreenOrientation.Portrait)]
    [IntentFilter(new[] { global::Android.Content.Intent.ActionView }, Categories = new[] { global::Android.Content.Intent.CategoryDefault, global::Android.Content.Intent.CategoryBrowsable }, DataScheme = "mslmobile")]
    public class VerifyView : ViewBase
    {
        #region Private Fields
        private BindableProgress bindableProgress;
        #endregion
        // Must run after SetContentView and after bindableProgress is created, because it looks up
        // views by id and binds the progress object.
        protected void ApplyBindings()
        {

            var set = this.CreateBindingSet<VerifyView, VerifyViewModel>();

            set.Bind(this.bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);

            var generalError = FindViewById<TextView>(Resource.Id.generalErrors);
            // Text and visibility both read ErrorMessages with "GeneralError" as the converter
            // parameter, so the message and whether it shows follow the same entry.
            set.Bind(generalError).For(p => p.Text).To(vm => vm.ErrorMessages).WithConversion(new ErrorDictionaryToStringConverter(), "GeneralError");
            set.Bind(generalError).For(p => p.Visibility).To(vm => vm.ErrorMessages).WithConversion(new ErrorDictionaryToVisibilityConverter(), "GeneralError");

            BindError(set, Resource.Id.validationcode, "ValidationCode");

            var layoutInternetError = FindViewById<LinearLayout>(Resource.Id.layoutInternetError);
            set.Bind(layoutInternetError).For(p => p.Visibility).To(vm => vm.IsNoInternetConnection).WithConversion(new BoolVisibilityValueConverter());

            set.Apply();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.verifyview);
            this.bindableProgress = new BindableProgress(this, AppResources.Waiting_General);

            ApplyBindings();

            var code = Intent?.Data?.EncodedAuthority;

            if (!String.IsNullOrEmpty(code))
            {
                // Bindings are already applied at this point, so IsBusy and error changes raised
                // by the command appear on screen.
                var viewModel = (VerifyViewModel)ViewModel;
                viewModel.ValidationCode = code;
                viewModel.ValidateCodeCommand.Execute(null);
            }

            if (SupportActionBar != null)
            {
                SupportActionBar.Hide();
            }
        }
    }
}
