/*
 * An entry that the platform renderer draws as a rounded, optionally bordered field with a
 * placeholder in its own font, a tinted cursor, an optional icon on the left or right (a right icon
 * runs ImageCommand when pressed) and a show/hide password toggle.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace JalnoVel.Libraries.Renderers
{
    public class ExtendedEntry : Entry
    {
        /// <summary>
        /// The default is written 0d because a bindable property's default must match its declared
        /// type, and a plain 0 would be an int.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(ExtendedEntry), 0d);

        /// <summary>
        /// Both defaults draw nothing: a transparent colour here and a width of 0 below. A visible
        /// border therefore needs both BorderColor and BorderWidth set.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ExtendedEntry), Color.Transparent);

        /// <summary>
        /// An int, unlike CornerRadius, so the default is a plain 0 and the width is given in whole
        /// units only.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(ExtendedEntry), 0);

        /// <summary>
        /// Color.Default leaves the cursor tint to the platform until a colour is set.
        /// </summary>
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(ExtendedEntry), Color.Default);

        /// <summary>
        /// Held as a string, not as an ImageSource. The null default means no icon.
        /// </summary>
        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(nameof(Image), typeof(string), typeof(ExtendedEntry), null);

        /// <summary>
        /// The icon goes on the left unless this is set. Only a right-hand icon runs ImageCommand
        /// when pressed.
        /// </summary>
        public static readonly BindableProperty ImageAlignmentProperty =
            BindableProperty.Create(nameof(ImageAlignment), typeof(ImageAlignment), typeof(ExtendedEntry), ImageAlignment.Left);

        /// <summary>
        /// Null by default, so a right-hand icon has no command until one is bound.
        /// </summary>
        public static readonly BindableProperty ImageCommandProperty =
            BindableProperty.Create(nameof(ImageCommand), typeof(ICommand), typeof(ExtendedEntry), null);

        /// <summary>
        /// Null leaves the placeholder font family unset.
        /// </summary>
        public static readonly BindableProperty PlaceholderFontFamilyProperty =
            BindableProperty.Create(nameof(PlaceholderFontFamily), typeof(string), typeof(ExtendedEntry), null);

        /// <summary>
        /// Typed double? so that null can mean no placeholder size of its own. The getter below
        /// casts to double? for the same reason, since a cast of the null default to double would
        /// fail.
        /// </summary>
        public static readonly BindableProperty PlaceholderFontSizeProperty =
            BindableProperty.Create(nameof(PlaceholderFontSize), typeof(double?), typeof(ExtendedEntry), null);

        /// <summary>
        /// False by default, so the show/hide password toggle appears only when this is set to
        /// true.
        /// </summary>
        public static readonly BindableProperty ShowHidePasswordIsVisibleProperty =
            BindableProperty.Create(nameof(ShowHidePasswordIsVisible), typeof(bool), typeof(ExtendedEntry), false);

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public int BorderWidth
        {
            get => (int)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }

        public string Image
        {
            get => (string)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public ImageAlignment ImageAlignment
        {
            get => (ImageAlignment)GetValue(ImageAlignmentProperty);
            set => SetValue(ImageAlignmentProperty, value);
        }

        public ICommand ImageCommand
        {
            get => (ICommand)GetValue(ImageCommandProperty);
            set => SetValue(ImageCommandProperty, value);
        }

        public string PlaceholderFontFamily
        {
            get => (string)GetValue(PlaceholderFontFamilyProperty);
            set => SetValue(PlaceholderFontFamilyProperty, value);
        }

        public double? PlaceholderFontSize
        {
            get => (double?)GetValue(PlaceholderFontSizeProperty);
            set => SetValue(PlaceholderFontSizeProperty, value);
        }

        /// <summary>
        /// Read by the platform renderer together with the entry's own password setting to offer
        /// the toggle.
        /// </summary>
        public bool ShowHidePasswordIsVisible
        {
            get => (bool)GetValue(ShowHidePasswordIsVisibleProperty);
            set => SetValue(ShowHidePasswordIsVisibleProperty, value);
        }
    }
}
