/*
 * Styles a Forms entry as a rounded field with an optional border. It can also show an icon, a
 * placeholder in its own font, a tinted cursor and a show/hide password toggle. Emoji and other
 * symbol characters are removed from the input. SetupLayer rebuilds all of this from the element
 * on creation and whenever a watched property changes. The right-hand icon is kept in
 * drawableRight so DispatchTouchEvent can test presses against it: a hit either toggles password
 * masking or runs the element's ImageCommand.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using AndroidX.Core.Content;
using JalnoVel.Libraries.Renderers;
using JalnoVel.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ColorExtensions = Xamarin.Forms.Platform.Android.ColorExtensions;
using Java.Lang;
using AToolbar = AndroidX.AppCompat.Widget.Toolbar;
using ATextView = Android.Widget.TextView;
using Android.OS;

[assembly: Xamarin.Forms.ExportRenderer(typeof(JalnoVel.Libraries.Renderers.ExtendedEntry), typeof(Melritra.Droid.Renderers.ExtendedEntryRenderer))]
namespace Melritra.Droid.Renderers
{
    public class ExtendedEntryRenderer : EntryRenderer
    {
        const string LoadFromAssetsRegex = @"\w+\.((ttf)|(otf))\#\w*";
        /// <summary>
        /// Current right-hand icon, set by SetupLayer or the password toggle and used to size the
        /// tap area; while null, presses go straight to the base handler.
        /// </summary>
        private Drawable drawableRight;

        public ExtendedEntryRenderer(Context context) : base(context)
        {
        }

        public override bool DispatchTouchEvent(MotionEvent motionEvent)
        {

            var control = Control;
            if (motionEvent.Action == MotionEventActions.Down)
            {
                int x = (int)motionEvent.GetX();
                int y = (int)motionEvent.GetY();
                if (drawableRight != null)
                {
                    // The tap area starts at the origin and covers the icon width plus 40 pixels
                    // and the full control height, so the press is mirrored into it by measuring
                    // from the right edge.
                    Xamarin.Forms.Rect drawableBounds = new Xamarin.Forms.Rect(0, 0, drawableRight.Bounds.Width() + 40, control.Height);
                    int drawableClickX;
                    int drawableClickY;
                    int blockTouchClick = 40;

                    // Example: Width 600, icon 48 wide, press at x 560, y 60. The x becomes 600 -
                    // 600 = 0, which is raised to 40, and y becomes 20; both fall inside the
                    // 88-pixel-wide area, so the press hits the icon.
                    drawableClickX = x + blockTouchClick;
                    drawableClickY = y - blockTouchClick;
                    drawableClickX = Width - drawableClickX;
                    if (drawableClickX <= 0)
                    {
                        drawableClickX += blockTouchClick;
                    }
                        

                    // If subtracting the offset leaves y at or below zero, the raw y is used
                    // instead.
                    if (drawableClickY <= 0)
                        drawableClickY = y;

                    if (drawableBounds.Contains(drawableClickX, drawableClickY))
                    {
                        var extendedEntry = Element as ExtendedEntry;

                        if (extendedEntry.ShowHidePasswordIsVisible)
                        {
                            // A null transformation means the text is shown in clear; this branch
                            // masks it and flips the icon, and the else branch unmasks it.
                            if (control.TransformationMethod == null)
                            {
                                control.TransformationMethod = PasswordTransformationMethod.Instance;
                                drawableRight = GetDrawable("password_invisible");
                                SetRightDrawable(control, drawableRight);
                            }
                            else
                            {
                                control.TransformationMethod = null;
                                drawableRight = GetDrawable("password_visible");
                                SetRightDrawable(control, drawableRight);
                            }
                        }
                        else
                        {
                            // For a non-password icon, the command runs and the event is marked
                            // cancelled and kept from the base handler, so the field itself does
                            // not get this press.
                            extendedEntry?.ImageCommand?.Execute(null);
                            motionEvent.Action = MotionEventActions.Cancel;
                            return false;
                        }

                    }

                    return base.DispatchTouchEvent(motionEvent);
                }

            }
            return base.DispatchTouchEvent(motionEvent);

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            try
            {
                base.OnElementChanged(e);

                if (e.NewElement != null)
                {
                    SetupLayer(Element as ExtendedEntry);
                    // SetFilters replaces the whole filter list, so only the emoji filter stays on
                    // the control.
                    Control.SetFilters(new IInputFilter[] { new EmojiExcludeFilter() });


                }

            }
            catch (ArgumentOutOfRangeException)
            {
                return;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == ExtendedEntry.CornerRadiusProperty.PropertyName
                || e.PropertyName == ExtendedEntry.BorderColorProperty.PropertyName
                || e.PropertyName == ExtendedEntry.BorderWidthProperty.PropertyName
                || e.PropertyName == ExtendedEntry.TextColorProperty.PropertyName
                || e.PropertyName == ExtendedEntry.TintColorProperty.PropertyName
                || e.PropertyName == ExtendedEntry.ImageProperty.PropertyName
                || e.PropertyName == ExtendedEntry.PlaceholderFontFamilyProperty.PropertyName
                || e.PropertyName == ExtendedEntry.ShowHidePasswordIsVisibleProperty.PropertyName)
            {
                SetupLayer(Element as ExtendedEntry);
            }
        }

        private void SetupLayer(ExtendedEntry extendedEntry)
        {
            var editText = Control;

            if (extendedEntry == null || editText == null)
                return;

            // A new drawable is built on every call. The corner radius is doubled, so CornerRadius
            // 10 gives 20 pixels, and a stroke is added only for a positive border width.
            var shape = new GradientDrawable();
            shape.SetColor((int)extendedEntry.BackgroundColor.ToAndroid());
            shape.SetCornerRadius((float)extendedEntry.CornerRadius * 2);

            if (extendedEntry.BorderWidth > 0)
            {
                shape.SetStroke(extendedEntry.BorderWidth, extendedEntry.BorderColor.ToAndroid());
            }

            // One drawable backs both the renderer's container and the text field.
            ViewGroup.SetBackground(shape);
            editText.SetBackground(shape);

            editText.Gravity = GravityFlags.CenterVertical;

            if (extendedEntry.Keyboard.Equals(Xamarin.Forms.Keyboard.Numeric))
            {
                editText.InputType = Android.Text.InputTypes.ClassPhone;
            }

            // SetRightDrawable later replaces these side paddings with 25 and 40 whenever a right
            // icon is set.
            editText.SetPadding(UIConstants.Padding32, 0, UIConstants.Padding32, 0);

            if (drawableRight != null)
            {
                drawableRight = null;
                editText.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, null);
            }

            if (!string.IsNullOrEmpty(extendedEntry.Image))
            {

                switch (extendedEntry.ImageAlignment)
                {
                    case ImageAlignment.Left:
                        editText.SetCompoundDrawablesWithIntrinsicBounds(GetDrawable(extendedEntry.Image), null, null, null);
                        break;
                    case ImageAlignment.Right:
                        drawableRight = GetDrawable(extendedEntry.Image);
                        SetRightDrawable(editText, drawableRight);
                        break;
                }
            }

            UpdatePlaceholderFont(extendedEntry);

            // This runs after the image step, so the password icon replaces any right-hand image.
            if (extendedEntry.ShowHidePasswordIsVisible)
            {
                drawableRight = GetDrawable(editText.TransformationMethod == null ? "password_visible" : "password_invisible");
                SetRightDrawable(editText, drawableRight);
            }



            editText.SetTextColor(ColorExtensions.ToAndroid(extendedEntry.TextColor));


            // Only dark teal and white are handled; any other TintColor leaves the cursor
            // unchanged. Above API 28 the public cursor setter is used; on older versions, the
            // private TextView field holding the cursor resource id is written through JNI.
            if ((int)Build.VERSION.SdkInt > 28)
            {
                //Used to change cursor color for SDK higher than 28
                if (extendedEntry.TintColor.Equals(UIConstants.DarkTealColor))
                {
                    Control.SetTextCursorDrawable(Resource.Drawable.cursor_dark_teal);
                }
                else if (extendedEntry.TintColor.Equals(Xamarin.Forms.Color.White))
                {
                    Control.SetTextCursorDrawable(Resource.Drawable.cursor_white);
                }
            }
            else
            {
                //Used to change cursor color for SDK 28 and lower
                var ptr = JNIEnv.FindClass(typeof(ATextView));
                var mCursorDrawableRes = JNIEnv.GetFieldID(ptr, "mCursorDrawableRes", "I");
                JNIEnv.DeleteGlobalRef(ptr);

                if (extendedEntry.TintColor.Equals(UIConstants.DarkTealColor))
                {
                    JNIEnv.SetField(Control.Handle, mCursorDrawableRes, Resource.Drawable.cursor_dark_teal);
                }
                else if (extendedEntry.TintColor.Equals(Xamarin.Forms.Color.White))
                {
                    JNIEnv.SetField(Control.Handle, mCursorDrawableRes, Resource.Drawable.cursor_white);
                }
            }



            editText.CompoundDrawablePadding = 25;


        }
        private Drawable GetDrawable(string imageEntryImage)
        {
            // Resolves a drawable by its resource name in the app's own package.
            var leftDrawableIdentifier = Resources.GetIdentifier(imageEntryImage, "drawable", Context.PackageName);
            return ContextCompat.GetDrawable(Context, leftDrawableIdentifier);
        }

        private void SetRightDrawable(FormsEditText editText, Drawable rightDrawable)
        {
            // Passing null for the other slots also clears any left image.
            editText.SetCompoundDrawablesWithIntrinsicBounds(null, null, rightDrawable, null);
            editText.SetPadding(25, editText.PaddingTop, 40, editText.PaddingBottom);
        }

        private void UpdatePlaceholderFont(ExtendedEntry extendedEntry)
        {
            // Without a placeholder font, the plain hint and its color are used, and any styled
            // hint from an earlier call is cleared first.
            if (extendedEntry.PlaceholderFontFamily == null)
            {
                Control.HintFormatted = null;
                Control.Hint = extendedEntry.Placeholder;
                Control.SetHintTextColor(ColorExtensions.ToAndroid(extendedEntry.PlaceholderColor));
                return;
            }

            // PlaceholderFontSize, or FontSize when it is null, is truncated (14.7 becomes 14) and
            // applied in device-independent pixels over the whole hint; PlaceholderColor is not
            // applied on this path.
            var size = (int)(extendedEntry.PlaceholderFontSize ?? extendedEntry.FontSize);
            var span = new SpannableString(extendedEntry.Placeholder);
            span.SetSpan(new AbsoluteSizeSpan(size, true), 0, span.Length(), SpanTypes.ExclusiveExclusive);

            var typeFace = FindFont(extendedEntry.PlaceholderFontFamily);
            var typeSpan = new CustomTypefaceSpan(typeFace);
            span.SetSpan(typeSpan, 0, span.Length(), SpanTypes.ExclusiveExclusive);

            Control.HintFormatted = span;
        }

        private Typeface FindFont(string fontFamily)
        {
            // A name like Lato.ttf#Lato matches the asset pattern and loads the file named before
            // the '#'; the match is not anchored. Other non-blank names are looked up as system
            // families, and a blank name gives the default typeface.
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
            // Reached only after the asset pattern matched, which guarantees a '#', so FindFont
            // never triggers the throw.
            var index = fontFamily.IndexOf('#');
            if (index >= 0)
            {
                return fontFamily.Substring(0, index);
            }
            throw new InvalidOperationException($"Can't parse the fontFamily {fontFamily}");
        }

        private class EmojiExcludeFilter : Java.Lang.Object, IInputFilter
        {
            const int SurrogateCharacterType = 19;
            const int OtherSymbolCharacterType = 28;

            public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
            {
                // Matches are removed from the whole source; if nothing matches, the source is
                // returned unchanged.
                ICharSequence output = source;
                // Runs over the whole source CharSequence to check for special chars
                for (int i = start; i < end; i++)
                {
                    int type = Character.GetType(source.CharAt(i));

                    // Character Surrogate and Other Symbol
                    if (type == SurrogateCharacterType || type == OtherSymbolCharacterType)
                    {
                        // A match on a high surrogate removes it with the one after it, covering
                        // both halves of a surrogate pair; otherwise the character alone is
                        // removed. Every occurrence in the output is dropped.
                        var removed = i + 1 < end && char.IsHighSurrogate(source.CharAt(i))
                            ? source.CharAt(i).ToString() + source.CharAt(i + 1).ToString()
                            : source.CharAt(i).ToString();
                        var parcialString = output.ToString()
                                                  .Replace(removed, string.Empty);

                        output = new Java.Lang.String(parcialString);
                    }

                    // If IsSurrogate it will run, removing the two positions.
                    if (i + 1 >= end)
                        break;
                }

                return output;
            }
        }
    }
}
