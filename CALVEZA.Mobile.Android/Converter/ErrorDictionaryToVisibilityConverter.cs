/*
 * Lets an error label appear only when validation has produced messages for one key, and that key
 * is taken from the binding's parameter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Views;
using Cirrious.CrossCore.Converters;

namespace CALVEZA.Mobile.Android.Converter
{
    // visible when ErrorMessages has an entry named by the parameter
    public class ErrorDictionaryToVisibilityConverter : MvxValueConverter<IDictionary<string, string[]>, ViewStates>
    {
        protected override ViewStates Convert(IDictionary<string, string[]> value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null dictionary counts as no errors, so the label stays Gone.
            return value != null && value.ContainsKey((string)parameter) ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
