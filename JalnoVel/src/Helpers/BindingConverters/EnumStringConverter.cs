/*
 * Shows an enum value by its localized display text, or "-" when there is none.
 */
using System;
using System.Globalization;
using JalnoVel.Helpers.Extensions;
using Xamarin.Forms;

namespace JalnoVel.Helpers.BindingConverters
{
    public class EnumStringConverter<TEnum> : IValueConverter where TEnum : struct
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is TEnum item ? EnumExtensions<TEnum>.GetDisplayValue(item) : EmptyStringConverter.EmptyText;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
