/*
 * Shows the portrait login screen, binds a progress indicator, error areas and the pin field to
 * the view model, and hides the action bar. OnCreate must set the layout and create the progress
 * object before ApplyBindings, because the bindings look up views in that layout and bind that
 * object. A re-register link asks for confirmation before running the view model's re-register
 * command.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;
using Cirrious.MvvmCross.Binding.BindingContext;

namespace CALVEZA.Mobile.Android.Views.Auth
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class LoginView : ViewBase
    {
        private UI.BindableProgress bindableProgress;
        /// <summary>
        /// Sends the user to the home screen without calling the base method, so back does not
        /// finish the login activity.
        /// </summary>
        public override void OnBackPressed()
        {
            Intent homeIntent = new Intent(Intent.ActionMain);
            homeIntent.AddCategory(Intent.CategoryHome);
            homeIntent.SetFlags(ActivityFlags.NewTask);
            StartActivity(homeIntent);
        }

        #region Methods
        protected void ApplyBindings()
        {
            var set = this.CreateBindingSet<LoginView, LoginViewModel>();
            set.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);

            // Bind Field Messages
            var generalError = FindViewById<global::Android.Widget.TextView>(Resource.Id.txtGeneralError);
            // The "GeneralError" parameter tells both converters which key of the error dictionary
            // to read, so text and visibility follow the same entry.
            set.Bind(generalError).For(p => p.Text).To(vm => vm.ErrorMessages).WithConversion(new Converter.ErrorDictionaryToStringConverter(), "GeneralError");
            set.Bind(generalError).For(p => p.Visibility).To(vm => vm.ErrorMessages).WithConversion(new Converter.ErrorDictionaryToVisibilityConverter(), "GeneralError");
            var layoutInternetError = FindViewById<global::Android.Widget.LinearLayout>(Resource.Id.LinBody);

            set.Bind(layoutInternetError).For(p => p.Visibility).To(vm => vm.IsNoInternetConnection).WithConversion(new Converter.BoolVisibilityValueConverter());


            // BindError adds the pin error binding to this same set, so it has to run before
            // Apply.
            this.BindError(set, Resource.Id.txtPin, "Pin");
            set.Apply();
        }
        #endregion

        #region Activity Override Methods
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Login);
            // Must be assigned before ApplyBindings, which binds this field.
            bindableProgress = new UI.BindableProgress(this, AppResources.Waiting_General);
            ApplyBindings();

            var txtReRegisterLink = FindViewById<UI.CalvezaTextView>(Resource.Id.txtReRegister);
            txtReRegisterLink.Click += ReRegisterButtonClick;

            if (SupportActionBar != null)
                SupportActionBar.Hide();
        }

        #region Click Events

        protected void ReRegisterButtonClick(object sender, System.EventArgs e)
        {
            var builder = new global::Android.Support.V7.App.AlertDialog.Builder(this, Resource.Style.AlertDialog);
            builder.SetTitle("Warning");
            builder.SetMessage(AppResources.Login_ResetPin_Warning);
            // With cancel disabled, the dialog closes only through Cancel, which does nothing, or
            // Continue.
            builder.SetCancelable(false);
            builder.SetNegativeButton("Cancel", delegate { });
            // Only Continue runs the re-register command.
            builder.SetPositiveButton("Continue", delegate
            {
                ((LoginViewModel)ViewModel).ReRegisterCommand.Execute();
            });
            builder.Show();
        }
        #endregion


        #endregion

    }
}
