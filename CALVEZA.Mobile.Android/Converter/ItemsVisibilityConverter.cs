/*
 * Turns a bound collection into a view state, so a list is shown only while it holds something. A
 * null collection or a Count of zero gives Gone.
 */
using System;
using System.Collections;
using System.Globalization;
using Android.Views;
using Cirrious.CrossCore.Converters;

namespace CALVEZA.Mobile.Android.Converter
{
    // visible while a list has items (a customisation's allowed answers)
    public class ItemsVisibilityConverter : MvxValueConverter<ICollection, ViewStates>
    {
        protected override ViewStates Convert(ICollection value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && value.Count > 0 ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
