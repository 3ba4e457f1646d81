/*
 * The organisation list screen has a busy dialog whose text and visibility follow BusyMessage and
 * IsBusy, plus a search button that runs SearchCommand.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;
using Cirrious.MvvmCross.Binding.BindingContext;

namespace CALVEZA.Mobile.Android.Views.Account
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class OrganisationsView : ViewBase
    {
        private UI.BindableProgress bindableProgress;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.OrganisationsView);
            bindableProgress = new UI.BindableProgress(this, AppResources.Waiting_General);

            var set = this.CreateBindingSet<OrganisationsView, OrganisationsViewModel>();
            // When Apply runs, this binding replaces the initial waiting text with BusyMessage,
            // and later changes to BusyMessage follow.
            set.Bind(bindableProgress).For(p => p.Message).To(vm => vm.BusyMessage);
            set.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);
            set.Apply();

            // the search key goes to the command as its parameter
            var search = FindViewById<EditText>(Resource.Id.orgSearch);
            // The box's text is read at tap time, so the command gets whatever is typed then,
            // empty text included. The cast assumes the bound view model is an
            // OrganisationsViewModel.
            FindViewById<Button>(Resource.Id.orgSearchGo).Click += (sender, e) => ((OrganisationsViewModel)ViewModel).SearchCommand.Execute(search.Text);
        }
    }
}
