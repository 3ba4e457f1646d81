using System;
using System.Globalization;
using Android.Views;
using Cirrious.CrossCore.Converters;

namespace CALVEZA.Mobile.Android.Converter
{
    // a view shows only while its text is not empty
    public class StringVisibilityValueConverter : MvxValueConverter<string, ViewStates>
    {
        protected override ViewStates Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            // Text of only spaces still counts as content and keeps the view visible.
            return string.IsNullOrEmpty(value) ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
