/*
 * Shows a value as text, or "-" when it is missing or blank.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JalnoVel.Helpers.BindingConverters
{
    public class EmptyStringConverter : IValueConverter
    {
        public const string EmptyText = "-";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.IsNullOrWhiteSpace(value?.ToString()) ? EmptyText : value.ToString();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
