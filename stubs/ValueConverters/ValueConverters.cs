// Stands in for ValueConverters.NET: the inverse-bool converter and the Display attribute put on enum fields.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace ValueConverters
{
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }
}

namespace ValueConverters.Annotations
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class DisplayAttribute : Attribute
    {
        public string Name { get; set; }
    }
}
