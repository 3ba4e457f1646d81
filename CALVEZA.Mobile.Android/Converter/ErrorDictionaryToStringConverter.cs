using System;
using System.Collections.Generic;
using System.Globalization;
using Cirrious.CrossCore.Converters;

namespace CALVEZA.Mobile.Android.Converter
{
    // the messages of the ErrorMessages entry named by the parameter, null when it has none
    public class ErrorDictionaryToStringConverter : MvxValueConverter<IDictionary<string, string[]>, string>
    {
        protected override string Convert(IDictionary<string, string[]> value, Type targetType, object parameter, CultureInfo culture)
        {
            string[] messages;
            // The parameter is cast to string, so it must be the key name. Two messages under one
            // key come out as two lines.
            return value != null && value.TryGetValue((string)parameter, out messages) ? string.Join("\n", messages) : null;
        }
    }
}
