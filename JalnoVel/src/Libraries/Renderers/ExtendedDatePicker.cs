/*
 * A date picker that the platform renderer draws with a rounded background and a placeholder in
 * its own font, size and colour.
 */
using Xamarin.Forms;

namespace JalnoVel.Libraries.Renderers
{
    public class ExtendedDatePicker : DatePicker
    {
        /// <summary>
        /// The default is written 0d because a bindable property's default must match its declared
        /// type, and a plain 0 would be an int.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(ExtendedDatePicker), 0d);

        /// <summary>
        /// DatePicker has no placeholder of its own. The null default sets no placeholder text.
        /// </summary>
        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(ExtendedDatePicker), null);

        /// <summary>
        /// Color.Default leaves the placeholder colour to the platform until one is set.
        /// </summary>
        public static readonly BindableProperty PlaceholderColorProperty =
            BindableProperty.Create(nameof(PlaceholderColor), typeof(Color), typeof(ExtendedDatePicker), Color.Default);

        /// <summary>
        /// Null leaves the placeholder font family unset.
        /// </summary>
        public static readonly BindableProperty PlaceholderFontFamilyProperty =
            BindableProperty.Create(nameof(PlaceholderFontFamily), typeof(string), typeof(ExtendedDatePicker), null);

        /// <summary>
        /// Typed double? so that null can mean no placeholder size of its own. The getter's cast to
        /// double? accepts that null default, where a cast to double would not.
        /// </summary>
        public static readonly BindableProperty PlaceholderFontSizeProperty =
            BindableProperty.Create(nameof(PlaceholderFontSize), typeof(double?), typeof(ExtendedDatePicker), null);

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public Color PlaceholderColor
        {
            get => (Color)GetValue(PlaceholderColorProperty);
            set => SetValue(PlaceholderColorProperty, value);
        }

        public string PlaceholderFontFamily
        {
            get => (string)GetValue(PlaceholderFontFamilyProperty);
            set => SetValue(PlaceholderFontFamilyProperty, value);
        }

        /// <summary>
        /// Null means the placeholder has no font size of its own.
        /// </summary>
        public double? PlaceholderFontSize
        {
            get => (double?)GetValue(PlaceholderFontSizeProperty);
            set => SetValue(PlaceholderFontSizeProperty, value);
        }
    }
}
