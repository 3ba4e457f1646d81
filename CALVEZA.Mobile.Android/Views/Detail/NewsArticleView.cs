/*
 * Shows one news article in a portrait activity. OnCreate inflates the layout, binds a progress
 * indicator, an HTML web view and a no-connection panel to the article view model, then registers
 * for scroll callbacks and finds the header image. Scrolling moves that image to give a parallax
 * effect, and the share menu item runs the view model's share command.
 */
using Android.App;
using Android.Content.PM;

using Cirrious.MvvmCross.Binding.BindingContext;

using CALVEZA.Mobile.ViewModel.Core;
using CALVEZA.Mobile.Android.UI;
using CALVEZA.Mobile.Android.Converter;

using Android.Widget;
using Android.Graphics;
using CALVEZA.Mobile.Common.Resources;
using Android.Views;

namespace CALVEZA.Mobile.Android.Views.Detail
{
	[Activity(ScreenOrientation = ScreenOrientation.Portrait)]
	public class NewsArticleView : ViewBase, CALVEZA.Mobile.Android.Helpers.ParallaxScrollView.IOnScrollViewListener, IMenuItemOnMenuItemClickListener
	{
		BaseImageView backgroundImageView;
		/// <summary>
		/// Keeps the last visible top offset so that SetY runs only when that offset changes.
		/// </summary>
		int lastTopValue = 0;
		BindableProgress bindableProgress;

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			MenuInflater.Inflate (Resource.Menu.menu_news_detail, menu);
			var shareMenu = menu.FindItem (Resource.Id.NewsDetailShareMenuItem);
			shareMenu.SetOnMenuItemClickListener (this);

			// When Content is null the share item keeps its default visibility; it is hidden only
			// when content exists and its Url is null or empty.
			if (((NewsArticleViewModel)ViewModel).Content != null) {
				shareMenu.SetVisible (!string.IsNullOrEmpty (((NewsArticleViewModel)ViewModel).Content.Url));
			}
			return true;
		}

		public bool OnMenuItemClick (IMenuItem menuItem)
		{
			((NewsArticleViewModel)ViewModel).ShareCommand.Execute (null);

			return true;
		}
			
		#region IOnScrollViewListener implementation
		public void OnScrollChanged (CALVEZA.Mobile.Android.Helpers.ParallaxScrollView v, int l, int t, int oldl, int oldt)
		{
			Rect scrollBounds = new Rect ();
			backgroundImageView.GetLocalVisibleRect (scrollBounds);

			if (lastTopValue != scrollBounds.Top) {
				lastTopValue = scrollBounds.Top;
				// If 200 px of the image top are scrolled out of view, Top is 200 and the image
				// moves down by 100, so it scrolls at half speed.
				backgroundImageView.SetY ((float)(scrollBounds.Top / 2.0));
			}
		}
		#endregion

		protected override void OnCreate (global::Android.OS.Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.NewsDetailView);

			Title = AppResources.News_Title;

			ApplyBindings ();


			FindViewById<CALVEZA.Mobile.Android.Helpers.ParallaxScrollView> (Resource.Id.ScrollView).SetOnScrollViewListener (this);
			backgroundImageView = FindViewById<BaseImageView> (Resource.Id.NewsDetailBackgroundImageView);
		}

		protected void ApplyBindings ()
		{
			var bindingSet = this.CreateBindingSet<NewsArticleView, NewsArticleViewModel> ();
			// Starts with the general waiting text; the two bindings below then drive Message from
			// BusyMessage and visibility from IsBusy.
			bindableProgress = new BindableProgress (this, AppResources.Waiting_General);
			bindingSet.Bind (bindableProgress).For (p => p.Message).To (vm => vm.BusyMessage);
			bindingSet.Bind (bindableProgress).For (p => p.Visible).To (vm => vm.IsBusy);

			var webView = FindViewById<ContentWebView> (Resource.Id.NewsDetailWebViewToLoad);

			bindingSet.Bind (webView).For (p => p.Html).To (vm => vm.Content.Content);
			bindingSet.Bind (webView).For (p => p.Command).To (vm => vm.OpenWebViewCommand);

			var internetLayout = FindViewById<LinearLayout> (Resource.Id.NoInernetLayout);

			bindingSet.Bind (internetLayout).For (p => p.Visibility).To (vm => vm.IsNoInternetConnection).WithConversion (new BoolVisibilityValueConverter (), null);

			// None of the bindings above take effect until Apply runs.
			bindingSet.Apply ();
		}
	}
}
