/*
 * The membership history screen shows its layout and binds a progress dialog's visibility to the
 * view model's IsBusy, so the dialog appears while data is loading.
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
    public class MembershipHistoryView : ViewBase
    {
        private UI.BindableProgress bindableProgress;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.MembershipHistoryView);
            // Only the dialog's visibility is bound, so its text stays at the general waiting
            // message.
            bindableProgress = new UI.BindableProgress(this, AppResources.Waiting_General);

            var set = this.CreateBindingSet<MembershipHistoryView, MembershipHistoryViewModel>();
            set.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);
            set.Apply();
        }
    }
}
