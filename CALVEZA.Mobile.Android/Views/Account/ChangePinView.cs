/*
 * The PIN change screen binds a busy dialog to IsBusy and a general error label to the
 * GeneralError messages. Each PIN field is tied to its error key through BindError.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;
using Cirrious.MvvmCross.Binding.BindingContext;

namespace CALVEZA.Mobile.Android.Views.Account
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class ChangePinView : ViewBase
    {
        private UI.BindableProgress bindableProgress;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ChangePinView);
            bindableProgress = new UI.BindableProgress(this, AppResources.Waiting_General);

            var set = this.CreateBindingSet<ChangePinView, ChangePinViewModel>();
            set.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);
            var generalError = FindViewById<global::Android.Widget.TextView>(Resource.Id.txtGeneralError);
            // The GeneralError messages are joined with line breaks to form the text. With no such
            // entry, or with a null dictionary, the text is null.
            set.Bind(generalError).For(p => p.Text).To(vm => vm.ErrorMessages).WithConversion(new Converter.ErrorDictionaryToStringConverter(), "GeneralError");
            // The same key drives visibility, so the label is Gone whenever there is no
            // GeneralError entry.
            set.Bind(generalError).For(p => p.Visibility).To(vm => vm.ErrorMessages).WithConversion(new Converter.ErrorDictionaryToVisibilityConverter(), "GeneralError");
            this.BindError(set, Resource.Id.currentPin, "CurrentPin");
            this.BindError(set, Resource.Id.newPin, "NewPin");
            this.BindError(set, Resource.Id.confirmPin, "ConfirmNewPin");
            set.Apply();
        }
    }
}
