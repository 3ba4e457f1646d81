/*
 * Shows a dialog-styled, portrait-only requirements screen. Its only bindings tie the progress
 * indicator's message and visibility to the view model's BusyMessage and IsBusy.
 */
using CALVEZA.Mobile.ViewModel.Core;
using Android.App;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.BindingContext;
using Android.Widget;
using Android.Content.PM;
using Cirrious.MvvmCross.Droid.Views;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Android.UI;

namespace CALVEZA.Mobile.Android.Views.Basket
{
	[Activity (ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.Dialog")]			
    public class BasketRequirementsView : ViewBase
    {
		private BindableProgress bindableProgress;

		protected override void OnCreate (global::Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.BasketRequirementsView);

			var bindingSet = this.CreateBindingSet<BasketRequirementsView, BasketRequirementsViewModel>();

			bindableProgress = new BindableProgress(this, AppResources.Waiting_General);
			bindingSet.Bind(bindableProgress).For(p => p.Message).To(vm => vm.BusyMessage);
			bindingSet.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);

			// Both bindings are only registered until Apply runs, so any Bind call added later
			// must come before this line.
			bindingSet.Apply();
		}
    }
}
