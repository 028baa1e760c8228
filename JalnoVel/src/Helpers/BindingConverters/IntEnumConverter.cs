/*
 * Binds an enum property to a segment index: the value's number is the index, and an index
 * goes back as the enum value with that number.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JalnoVel.Helpers.BindingConverters
{
    public class IntEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => System.Convert.ToInt32(value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            Enum.ToObject(Nullable.GetUnderlyingType(targetType) ?? targetType, value);
    }
}
