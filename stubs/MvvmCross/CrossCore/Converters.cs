// Stands in for MvvmCross 3's value converters (Cirrious.CrossCore.Converters) that the bindings apply.
using System;
using System.Globalization;

namespace Cirrious.CrossCore.Converters
{
    public interface IMvxValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        object IMvxValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            Convert(value is TFrom from ? from : default(TFrom), targetType, parameter, culture);

        object IMvxValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            ConvertBack(value is TTo to ? to : default(TTo), targetType, parameter, culture);

        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException(GetType().Name + " does not convert");

        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException(GetType().Name + " does not convert back");
    }

    public abstract class MvxValueConverter<TFrom> : MvxValueConverter<TFrom, object>
    {
    }
}
