/*
 * Binds a bool property to an ON / OFF segment pair: true is segment 0 (ON), false segment 1.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JalnoVel.Helpers.BindingConverters
{
    public class InverseBoolToIntegerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool b && b ? 0 : 1;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value is int index && index == 0;
    }
}
