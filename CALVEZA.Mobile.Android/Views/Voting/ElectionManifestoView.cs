/*
 * Manifesto screen that loads its layout and binds the window title to Title and a progress
 * indicator to IsBusy on ElectionManifestoViewModel. It adds no click or text handlers of its own.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Cirrious.MvvmCross.Binding.BindingContext;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.Android.Views.Voting
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class ElectionManifestoView : ViewBase
    {
        private UI.BindableProgress bindableProgress;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ElectionManifestoView);
            // Created before the binding set, so it exists when it is bound as the IsBusy target.
            bindableProgress = new UI.BindableProgress(this, AppResources.Waiting_General);

            var set = this.CreateBindingSet<ElectionManifestoView, ElectionManifestoViewModel>();
            set.Bind(this).For(v => v.Title).To(vm => vm.Title);
            set.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);
            set.Apply();
        }
    }
}
