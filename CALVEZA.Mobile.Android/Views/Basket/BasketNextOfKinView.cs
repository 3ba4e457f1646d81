/*
 * Inflates the next-of-kin form and binds its title, progress indicator and main layout visibility
 * as the fulfilment screen does. It then attaches error bindings for four text inputs and one
 * general error text. All of these bindings are gathered in one set and take effect only when
 * Apply runs last.
 */
using CALVEZA.Mobile.ViewModel.Core;
using Android.App;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.BindingContext;
using Android.Widget;
using Android.Content.PM;
using CALVEZA.Mobile.Android.UI;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Android.Converter;

namespace CALVEZA.Mobile.Android.Views.Basket
{
	[Activity (ScreenOrientation = ScreenOrientation.Portrait)]			
    public class BasketNextOfKinView : ViewBase
    {
		private BindableProgress bindableProgress;
        protected override void OnCreate (global::Android.OS.Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.BasketNextOfKinView);

			var bindingSet = this.CreateBindingSet<BasketNextOfKinView, BasketNextOfKinViewModel>();
			bindingSet.Bind(this).For(p => p.Title).To(vm => vm.Title);

			bindableProgress = new BindableProgress(this, AppResources.Waiting_General);
			bindingSet.Bind(bindableProgress).For(p => p.Message).To(vm => vm.BusyMessage);
			bindingSet.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);

			// Must follow SetContentView, because FindViewById looks only in the inflated layout.
			var main = this.FindViewById<LinearLayout>(Resource.Id.BasketNextOfKinView);
			bindingSet.Bind(main).For(p => p.Visibility).To(vm => vm.IsNoInternetConnection).WithConversion(new BoolVisibilityValueConverter(), null);

			// Each BindError call pairs a view id with a name passed as a string literal, which
			// the compiler cannot check against the view model.
			BindError(bindingSet, Resource.Id.BasketNextOfKin_TextInput_Name, "Name");
			BindError(bindingSet, Resource.Id.BasketNextOfKin_TextInput_Relationship, "Relationship");
			BindError(bindingSet, Resource.Id.BasketNextOfKin_TextInput_Number, "Number");
			BindError(bindingSet, Resource.Id.BasketNextOfKin_TextInput_Email, "Email");
			BindError(bindingSet, Resource.Id.BasketNextOfKin_TextView_GeneralError, "GeneralError");

			bindingSet.Apply();
		}
    }
}
