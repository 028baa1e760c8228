/*
 * A text span that draws and measures its text in the given typeface; the entry and date picker
 * renderers use it for their placeholder font.
 */
using Android.Graphics;
using Android.Text;
using Android.Text.Style;

namespace Melritra.Droid.Renderers
{
    public class CustomTypefaceSpan : MetricAffectingSpan
    {
        private readonly Typeface _typeface;

        public CustomTypefaceSpan(Typeface typeface)
        {
            _typeface = typeface;
        }

        public override void UpdateDrawState(TextPaint ds)
        {
            ds.SetTypeface(_typeface);
        }

        public override void UpdateMeasureState(TextPaint paint)
        {
            paint.SetTypeface(_typeface);
        }
    }
}
