/*
 * Gives a Forms date picker a rounded background and a placeholder with its own font and size.
 * SetupLayer builds the background and hint when an element is attached. It runs again when the
 * corner radius or any placeholder property changes. Font names in the file-and-family form are
 * loaded from asset files, and other names come from system font families.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Style;
using JalnoVel.Libraries.Renderers;
using Melritra.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ColorExtensions = Xamarin.Forms.Platform.Android.ColorExtensions;
using View = Android.Views.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(JalnoVel.Libraries.Renderers.ExtendedDatePicker), typeof(Evdelia.Droid.Renderers.ExtendedDatePickerRenderer))]
namespace Evdelia.Droid.Renderers
{
    public class ExtendedDatePickerRenderer : DatePickerRenderer
    {
        const string LoadFromAssetsRegex = @"\w+\.((ttf)|(otf))\#\w*";

        public ExtendedDatePickerRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            try
            {
                base.OnElementChanged(e);

                if (e.NewElement != null)
                {
                    SetupLayer(Element as ExtendedDatePicker);
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // An ArgumentOutOfRangeException during setup is swallowed, leaving setup
                // unfinished.
                return;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == ExtendedDatePicker.CornerRadiusProperty.PropertyName || e.PropertyName == ExtendedDatePicker.PlaceholderProperty.PropertyName ||
                e.PropertyName == ExtendedDatePicker.PlaceholderFontSizeProperty.PropertyName || e.PropertyName == ExtendedDatePicker.PlaceholderFontFamilyProperty.PropertyName)
            {
                SetupLayer(Element as ExtendedDatePicker);
            }
        }

        private void SetupLayer(ExtendedDatePicker extendedDatePicker)
        {
            var editText = Control;

            if (extendedDatePicker == null || editText == null)
                return;

            // The corner radius is doubled, so CornerRadius 8 gives 16 pixels; there is no border,
            // and one drawable backs both the container and the field.
            var shape = new GradientDrawable();
            shape.SetColor((int)extendedDatePicker.BackgroundColor.ToAndroid());
            shape.SetCornerRadius((float)extendedDatePicker.CornerRadius * 2);

            ViewGroup.SetBackground(shape);
            editText.SetBackground(shape);

            UpdatePlaceholderFont(extendedDatePicker);
        }

        private void UpdatePlaceholderFont(ExtendedDatePicker extendedDatePicker)
        {
            // Without a placeholder font, the plain hint and its color are used, and any styled
            // hint from an earlier call is cleared first.
            if (extendedDatePicker.PlaceholderFontFamily == null)
            {
                Control.HintFormatted = null;
                Control.Hint = extendedDatePicker.Placeholder;
                Control.SetHintTextColor(ColorExtensions.ToAndroid(extendedDatePicker.PlaceholderColor));
                return;
            }

            // PlaceholderFontSize, or FontSize when it is null, is truncated to an int and applied
            // in device-independent pixels across the whole hint.
            var size = (int)(extendedDatePicker.PlaceholderFontSize ?? extendedDatePicker.FontSize);
            var span = new SpannableString(extendedDatePicker.Placeholder);
            span.SetSpan(new AbsoluteSizeSpan(size, true), 0, span.Length(), SpanTypes.ExclusiveExclusive);

            var typeFace = FindFont(extendedDatePicker.PlaceholderFontFamily);
            var typeSpan = new CustomTypefaceSpan(typeFace);
            span.SetSpan(typeSpan, 0, span.Length(), SpanTypes.ExclusiveExclusive);

            Control.HintFormatted = span;
        }

        private Typeface FindFont(string fontFamily)
        {
            // Names such as Roboto.otf#Roboto load the asset file named before the '#'; other
            // non-blank names are system family lookups, and a blank name gives the default
            // typeface.
            if (!string.IsNullOrWhiteSpace(fontFamily))
            {
                if (Regex.IsMatch(fontFamily, LoadFromAssetsRegex))
                {
                    var assetFontTypeface = Typeface.CreateFromAsset(Context.Assets, FontNameToFontFile(fontFamily));
                    return assetFontTypeface;
                }
                return Typeface.Create(fontFamily, TypefaceStyle.Normal);
            }
            return Typeface.Create(Typeface.Default, TypefaceStyle.Normal);
        }

        private string FontNameToFontFile(string fontFamily)
        {
            // The asset pattern already requires a '#', so FindFont never reaches the throw.
            var index = fontFamily.IndexOf('#');
            if (index >= 0)
            {
                return fontFamily.Substring(0, index);
            }
            throw new InvalidOperationException($"Can't parse the fontFamily {fontFamily}");
        }
    }
}
