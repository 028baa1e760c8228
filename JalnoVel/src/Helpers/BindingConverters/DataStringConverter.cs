/*
 * Shows a date ("data") with the given format, or "-" when there is none.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace JalnoVel.Helpers.BindingConverters
{
    /// <summary>
    /// Each instance keeps one format for its whole life. The culture comes from the binding on
    /// every call.
    /// </summary>
    public class DataStringConverter : IValueConverter
    {
        private readonly string _format;

        public DataStringConverter(string format)
        {
            _format = format;
        }

        /// <summary>
        /// Null, which includes a nullable date with no value, and any value that is not a
        /// DateTime, give EmptyStringConverter's dash.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is DateTime date ? date.ToString(_format, culture) : EmptyStringConverter.EmptyText;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
