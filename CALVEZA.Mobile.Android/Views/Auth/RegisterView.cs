/*
 * Runs the Android registration screen against a RegisterViewModel. OnCreate loads the register
 * layout, creates the progress indicator and binds it, the view visibilities and the error texts
 * to the view model, then hosts a date picker fragment. Date changes from that fragment are copied
 * into the view model's DateOfBirth. SetContentView must run before ApplyBindings, because
 * FindViewById needs the inflated layout. OnDestroy removes the date handler that OnCreate
 * attached.
 */
#region Using Directives

using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using CALVEZA.Mobile.Android.Converter;
using CALVEZA.Mobile.Android.Fragments;
using CALVEZA.Mobile.Android.UI;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.ViewModel.Core;
using System;

#endregion

namespace CALVEZA.Mobile.Android.Views.Auth
{
    [Activity(LaunchMode = LaunchMode.SingleTask, ScreenOrientation = ScreenOrientation.Portrait)]
    public class RegisterView : ViewBase
    {
        private BindableProgress bindableProgress;
        /// <summary>
        /// One fragment instance per activity, so the instance seeded and subscribed in OnCreate is
        /// the same one unsubscribed in OnDestroy.
        /// </summary>
        private readonly DatePickerDisplayFragment frag = new DatePickerDisplayFragment();

        protected void ApplyBindings()
        {
            // The bindings collected on this set take effect only when Apply is called at the end.
            var set = this.CreateBindingSet<RegisterView, RegisterViewModel>();

            set.Bind(bindableProgress).For(p => p.Message).To(vm => vm.BusyMessage);
            set.Bind(bindableProgress).For(p => p.Visible).To(vm => vm.IsBusy);

            var layoutInternetError = FindViewById<LinearLayout>(Resource.Id.loader_layout);
            // The loader layout's visibility follows IsNoInternetConnection through the converter.
            set.Bind(layoutInternetError).For(p => p.Visibility).To(vm => vm.IsNoInternetConnection)
                .WithConversion(new BoolVisibilityValueConverter(), null);

            var firstName = FindViewById<EditText>(Resource.Id.EditText01);
            set.Bind(firstName).For(p => p.Visibility).To(vm => vm.ShowFirstName)
                .WithConversion(new BoolVisibilityValueConverter(), null);

            var lastName = FindViewById<EditText>(Resource.Id.EditText03);
            set.Bind(lastName).For(p => p.Visibility).To(vm => vm.ShowLastName)
                .WithConversion(new BoolVisibilityValueConverter(), null);

            var editText04 = FindViewById<EditText>(Resource.Id.EditText04);
            // EditText04 and EditText05 are bound to ShowLastName, so they show and hide together
            // with the last-name field.
            set.Bind(editText04).For(p => p.Visibility).To(vm => vm.ShowLastName)
                .WithConversion(new BoolVisibilityValueConverter(), null);

            var editText05 = FindViewById<EditText>(Resource.Id.EditText05);
            set.Bind(editText05).For(p => p.Visibility).To(vm => vm.ShowLastName)
                .WithConversion(new BoolVisibilityValueConverter(), null);

            var errorLayout = FindViewById<LinearLayout>(Resource.Id.layout_error);
            // The "GeneralError" parameter selects which ErrorMessages entry drives both this
            // layout's visibility and the text bound just below.
            set.Bind(errorLayout).For(p => p.Visibility).To(vm => vm.ErrorMessages)
                .WithConversion(new ErrorDictionaryToVisibilityConverter(), "GeneralError");

            var generalError = FindViewById<TextView>(Resource.Id.TextView01);
            set.Bind(generalError).For(v => v.Text).To(vm => vm.ErrorMessages)
            .WithConversion(new ErrorDictionaryToStringConverter(), "GeneralError");

            BindError(set, Resource.Id.TextView03, "EmailAddress");
            BindError(set, Resource.Id.TextView05, "StudentId");
            BindError(set, Resource.Id.TextView07, "DateOfBirth");
            BindError(set, Resource.Id.PinEntry, "Pin");
            BindError(set, Resource.Id.TextView09, "MobileNumber");
            BindError(set, Resource.Id.EditText01, "FirstName");
            BindError(set, Resource.Id.EditText03, "LastName");

            set.Apply();
        }

        /// <summary>
        /// Casts ViewModel to RegisterViewModel and copies the fragment's current date into
        /// DateOfBirth.
        /// </summary>
        protected void FragOnFragmentDateTimeChanged(object sender, EventArgs eventArgs)
        {
            ((RegisterViewModel)ViewModel).DateOfBirth = frag.FragmentDate;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.register);

            // Must exist before ApplyBindings, which binds its Message and Visible properties.
            bindableProgress = new BindableProgress(this, AppResources.Waiting_General);
            ApplyBindings();

            var beginTransaction = FragmentManager.BeginTransaction();
            // The picker starts from the view model's current date of birth.
            frag.FragmentDate = ((RegisterViewModel)ViewModel).DateOfBirth;
            frag.FragmentDateTimeChanged += FragOnFragmentDateTimeChanged;
            beginTransaction.Add(Resource.Id.dateFrameLayout, frag);
            beginTransaction.Commit();

            var termsLink = FindViewById<CalvezaTextView>(Resource.Id.text_mslconnect_main);
            // Plain assignment leaves UnderlineText as the only paint flag set on this text view.
            termsLink.PaintFlags = PaintFlags.UnderlineText;

            SupportActionBar.Title = AppResources.Register_Title;
        }

        protected override void OnDestroy()
        {
            // Detaches the handler so the fragment no longer calls into this destroyed activity.
            frag.FragmentDateTimeChanged -= FragOnFragmentDateTimeChanged;
            base.OnDestroy();
        }
    }
}
