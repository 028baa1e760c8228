// Stands in for Mono.Android's Android.Widget: the layouts and widgets 002 builds or styles. Plain state holders,
// except that TextView runs its input filters on the text it is given and NumberPicker keeps its value in range.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum LayoutRules { CenterInParent = 13 }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
    }

    public class RelativeLayout : ViewGroup
    {
        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            /// <summary>
            /// The rule is dropped in this stub, where Android's RelativeLayout keeps it and uses
            /// it for layout.
            /// </summary>
            public void AddRule(LayoutRules verb) { }
        }

        public RelativeLayout(Context context) : base(context) { }
    }

    public class LinearLayout : ViewGroup
    {
        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }

        public LinearLayout(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public void SetImageResource(int resId) { }
    }

    public class TextView : View
    {
        string _text = "";
        IInputFilter[] _filters = new IInputFilter[0];

        public TextView(Context context) : base(context) { }

        /// <summary>The text; setting it runs the input filters, as Android's setText does.</summary>
        public string Text
        {
            get => _text;
            set
            {
                var text = value ?? "";
                foreach (var f in _filters)
                    text = f.FilterFormatted(new Java.Lang.String(text), 0, text.Length, new SpannableString(_text), 0, _text.Length)?.ToString() ?? text;
                _text = text;
            }
        }

        public Typeface Typeface { get; set; }
        public TypefaceStyle TypefaceStyle { get; private set; }
        public float TextSize { get; private set; }
        public ITransformationMethod TransformationMethod { get; set; }
        public int CompoundDrawablePadding { get; set; }
        public GravityFlags Gravity { get; set; }
        public InputTypes InputType { get; set; } = InputTypes.ClassText;
        public string Hint { get => HintFormatted?.ToString(); set => HintFormatted = value == null ? null : new Java.Lang.String(value); }
        public Java.Lang.ICharSequence HintFormatted { get; set; }
        public Drawable[] CompoundDrawables { get; private set; } = new Drawable[4];

        public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf; TypefaceStyle = style; }
        /// <summary>
        /// The colour is not kept in this stub, unlike Android's TextView.
        /// </summary>
        public void SetTextColor(Color color) { }
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics);
        public void SetTextCursorDrawable(int drawable) { }
        public void SetFilters(IInputFilter[] filters) => _filters = filters ?? new IInputFilter[0];
        public void SetHintTextColor(Color color) { }

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
            CompoundDrawables = new[] { left, top, right, bottom };
            foreach (var d in CompoundDrawables.Where(d => d != null))
                d.Bounds = new Rect(0, 0, d.IntrinsicWidth, d.IntrinsicHeight);
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class ListView : ViewGroup
    {
        public ListView(Context context) : base(context) { }
        public void SmoothScrollBy(int distance, int duration) { }
    }

    public class NumberPicker : LinearLayout
    {
        public class ValueChangeEventArgs : EventArgs
        {
            public ValueChangeEventArgs(NumberPicker picker, int oldVal, int newVal) { Picker = picker; OldVal = oldVal; NewVal = newVal; }
            public NumberPicker Picker { get; }
            public int OldVal { get; }
            public int NewVal { get; }
        }

        int _value, _min, _max;

        public NumberPicker(Context context, IAttributeSet attrs) : base(context)
        {
            AddView(new EditText(context));
        }

        /// <summary>Raised when the user turns the wheel (Scroll), not when Value is set in code.</summary>
        public event EventHandler<ValueChangeEventArgs> ValueChanged;

        /// <summary>
        /// Values are clamped even when WrapSelectorWheel is set, where Android wraps them round;
        /// with range 0..9, setting 12 gives 9 here.
        /// </summary>
        public int Value { get => _value; set => _value = Math.Max(_min, Math.Min(_max, value)); }
        public int MinValue { get => _min; set { _min = value; Value = _value; } }
        public int MaxValue { get => _max; set { _max = value; Value = _value; } }
        public bool WrapSelectorWheel { get; set; }

        public void SetDisplayedValues(string[] displayedValues)
        {
            // The values are only checked for length here, not kept or shown as Android's
            // NumberPicker does.
            if (displayedValues != null && displayedValues.Length < _max - _min + 1)
                throw new Java.Lang.Throwable("The length of the displayed values array must be >= " + (_max - _min + 1));
        }

        /// <summary>Turns the wheel to a value as the user would (stand-in for the touch scroll).</summary>
        public void Scroll(int newValue)
        {
            var old = _value;
            Value = newValue;
            if (old != _value)
                ValueChanged?.Invoke(this, new ValueChangeEventArgs(this, old, _value));
        }
    }
}
