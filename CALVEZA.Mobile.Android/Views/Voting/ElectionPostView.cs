/*
 * Post list screen that binds the window title and a progress indicator to ElectionPostViewModel.
 * It filters the list as the user types and reloads the posts on every resume.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.Android.Views.Voting
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class ElectionPostView : ViewBase
    {
        private UI.BindableProgress bindableProgress;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ElectionPostView);
            bindableProgress = new UI.BindableProgress(this, AppResources.Waiting_General);

            var set = this.CreateBindingSet<ElectionPostView, ElectionPostViewModel>();
            set.Bind(this).For(v => v.Title).To(vm => vm.Title);
            set.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);
            set.Apply();

            var search = FindViewById<EditText>(Resource.Id.postSearch);
            // This fires on every edit, so each keystroke runs SearchByText with the whole current
            // text, including an empty string once the box is cleared.
            search.TextChanged += (s, e) => ((ElectionPostViewModel)ViewModel).SearchByText(search.Text);
        }

        // the posts again each time the screen shows: their voter status changes as votes are cast
        protected override void OnResume()
        {
            // The base call comes first, as Android requires. ReloadData then runs on the first
            // showing too, right after OnCreate.
            base.OnResume();
            ((ElectionPostViewModel)ViewModel).ReloadData();
        }
    }
}
