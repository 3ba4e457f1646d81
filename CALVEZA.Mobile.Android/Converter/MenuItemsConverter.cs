/*
 * Flattens the menu sections into one array of items for a single list, keeping section order and
 * then item order. Two sections of 2 and 3 items give 5 items, and a null list gives null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cirrious.CrossCore.Converters;
using CALVEZA.Mobile.ViewModel.DataObjects;

namespace CALVEZA.Mobile.Android.Converter
{
    // the menu's sections as one list of their items
    public class MenuItemsConverter : MvxValueConverter<IList<MenuSectionDto>, MenuItemDto[]>
    {
        protected override MenuItemDto[] Convert(IList<MenuSectionDto> value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.SelectMany(section => section.Items).ToArray();
        }
    }
}
