/*
 * Maps a bound bool to a view state for MvvmCross bindings. True shows the view, and false hides
 * it as Gone, which frees its layout space.
 */
using System;
using System.Globalization;
using Android.Views;
using Cirrious.CrossCore.Converters;

namespace CALVEZA.Mobile.Android.Converter
{
    public class BoolVisibilityValueConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
