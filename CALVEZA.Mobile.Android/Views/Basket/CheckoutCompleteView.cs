/*
 * Android portrait screen that creates a progress indicator, sets its title and layout, then binds
 * the indicator and main layout to view model state. Back presses are passed to the view model's
 * navigation.
 */
using System.Linq.Expressions;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using CALVEZA.Mobile.Android.Converter;
using CALVEZA.Mobile.Android.UI;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;
using Cirrious.MvvmCross.Binding.BindingContext;

namespace CALVEZA.Mobile.Android.Views.Basket
{
	/// <summary>
	/// NoHistory keeps this activity off the back stack once the user leaves it.
	/// </summary>
	[Activity(NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait)]
	public class CheckoutCompleteView : ViewBase
	{
		#region Private Declarations

		BindableProgress _bindableProgress;
		#endregion

		#region Control Methods

		protected void ApplyBindings()
		{
			MvxFluentBindingDescriptionSet<CheckoutCompleteView, CheckoutCompleteViewModel> set = this.CreateBindingSet<CheckoutCompleteView, CheckoutCompleteViewModel>();

			set.Bind(_bindableProgress).For(p => p.Message).To(vm => vm.BusyMessage);
			set.Bind(_bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);

			// Main layout - visible when there is no internet connection
			var mainLayout = FindViewById<LinearLayout>(Resource.Id.mainLayout);
			// The converter turns the boolean into a visibility value, so the layout follows
			// IsNoInternetConnection.
			set.Bind(mainLayout).For(p => p.Visibility).To(vm => vm.IsNoInternetConnection).WithConversion(new BoolVisibilityValueConverter());

			set.Apply();
		}

		#endregion

		#region Overriden Methods

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// This must be created before ApplyBindings runs, because the bindings target it.
			_bindableProgress = new BindableProgress(this, AppResources.Waiting_General);

			// Set the Page Title
			base.Title = AppResources.CheckoutComplete_Title;

			// Set our view from the layout resource
			SetContentView(Resource.Layout.MainDashboard);

			// This runs after SetContentView because FindViewById needs the layout loaded.
			ApplyBindings();
		}

		/// <summary>
		/// Base is not called, so the default back behaviour is replaced by the view model's
		/// navigation.
		/// </summary>
		public override void OnBackPressed()
		{
			((CheckoutCompleteViewModel)ViewModel).Navigate();
		}

		#endregion
	}
}
