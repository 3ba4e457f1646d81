using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Droid.Views;
using CALVEZA.Mobile.Android.Converter;
using CALVEZA.Mobile.ViewModel.Core;

namespace CALVEZA.Mobile.Android.Views
{
    /// <summary>
    /// Base for every activity. It adds error bindings and releases connectivity tracking when the
    /// screen is destroyed.
    /// </summary>
    public abstract class ViewBase : MvxActivity
    {
        // shows the messages of ErrorMessages[key] as the error of the text view or field with the id
        protected void BindError<TOwner, TSource>(MvxFluentBindingDescriptionSet<TOwner, TSource> set, int viewId, string key)
            where TOwner : IMvxBindingContextOwner
        {
            // The key travels as the converter parameter and picks which entry of the
            // ErrorMessages dictionary becomes the field's error.
            set.Bind(FindViewById<TextView>(viewId)).For(v => v.Error).To("ErrorMessages").WithConversion(new ErrorDictionaryToStringConverter(), key);
        }

        protected override void OnDestroy()
        {
            (ViewModel as ViewModelBase)?.ReleaseConnectivityChanged();
            base.OnDestroy();
        }
    }
}
