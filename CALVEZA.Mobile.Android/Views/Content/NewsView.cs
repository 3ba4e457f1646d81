/*
 * News screen that binds the progress indicator's text and visibility, and the offline banner, to
 * NewsViewModel, and wires two buttons to its commands. Search runs SearchCommand with the typed
 * text, or clears the search and runs LoadCommand with false when the box is empty. Refresh runs
 * LoadCommand with true.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using CALVEZA.Mobile.Android.Converter;
using CALVEZA.Mobile.Android.UI;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.Android.Views.Content
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class NewsView : ViewBase
    {
        private BindableProgress bindableProgress;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.NewsView);
            Title = AppResources.News_Title;

            var set = this.CreateBindingSet<NewsView, NewsViewModel>();
            bindableProgress = new BindableProgress(this, AppResources.Waiting_General);
            // BusyMessage replaces the generic waiting text passed to the constructor.
            set.Bind(bindableProgress).For(p => p.Message).To(vm => vm.BusyMessage);
            set.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);
            set.Bind(FindViewById<LinearLayout>(Resource.Id.noInternet)).For(p => p.Visibility).To(vm => vm.IsNoInternetConnection).WithConversion(new BoolVisibilityValueConverter(), null);
            set.Apply();

            var viewModel = (NewsViewModel)ViewModel;
            var searchText = FindViewById<EditText>(Resource.Id.newsSearchText);
            FindViewById<Button>(Resource.Id.newsSearch).Click += delegate
            {
                // Only an empty box counts as cleared: a box holding just a space still goes to
                // SearchCommand as that text.
                if (string.IsNullOrEmpty(searchText.Text)) { viewModel.ClearSearchCommand.Execute(null); viewModel.LoadCommand.Execute(false); }
                else viewModel.SearchCommand.Execute(searchText.Text);
            };
            // This is the same command as the cleared-search branch, but with true in place of
            // false.
            FindViewById<Button>(Resource.Id.newsRefresh).Click += delegate { viewModel.LoadCommand.Execute(true); };
        }
    }
}
