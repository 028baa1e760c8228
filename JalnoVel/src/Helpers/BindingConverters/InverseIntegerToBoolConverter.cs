/*
 * The reverse of an integer-to-bool converter: binds a bool property to a two-segment index,
 * false to segment 0 and true to segment 1 (e.g. DHCP / manual IP).
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JalnoVel.Helpers.BindingConverters
{
    public class InverseIntegerToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool b && b ? 1 : 0;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value is int index && index == 1;
    }
}
