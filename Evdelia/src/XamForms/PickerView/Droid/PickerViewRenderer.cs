/*
 * Shows a Forms PickerView as an Android NumberPicker whose wheel lists a text for each item in
 * the element's ItemsSource. Element changes come in through the two change handlers, which
 * rebuild the value list, move the selection and restyle the text. The picker's ValueChanged event
 * writes the chosen index back to the element's SelectedIndex. Styling reaches private
 * NumberPicker fields through Java reflection, and the picker is left as it is when those fields
 * can't be read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using JalnoVel.Pages;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(XamForms.PickerView.PickerView), typeof(XamForms.PickerView.Droid.PickerViewRenderer))]
namespace XamForms.PickerView.Droid
{
    public class PickerViewRenderer : ViewRenderer<PickerView, NumberPicker>
    {
        public PickerViewRenderer(Context context) : base(context)
        {

        }
        protected override void OnElementChanged(ElementChangedEventArgs<PickerView> e)
        {
            base.OnElementChanged(e);

            // The native picker is made once per renderer; when a renderer is reused, the old
            // ValueChanged handler is removed first so it is never attached twice.
            if (Control == null)
            {
                SetNativeControl(new NumberPicker(Context, null));
            }
            else
            {
                Control.ValueChanged -= Control_ValueChanged;
            }

            if (e.NewElement != null)
            {
                Control.ValueChanged += Control_ValueChanged;

                // Order matters: UpdateItemsSource sets MinValue and MaxValue, and
                // UpdateSelectedIndex ignores any index outside that range, so applying the
                // selection first could drop it.
                UpdateItemsSource();
                UpdateSelectedIndex();
                UpdateFont();
            }
            
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == PickerView.ItemsSourceProperty.PropertyName
                || e.PropertyName == PickerView.FontFamilyProperty.PropertyName
                || e.PropertyName == PickerView.FontSizeProperty.PropertyName
                || e.PropertyName == PickerView.TextAlignProperty.PropertyName
                || e.PropertyName == PickerView.TextColorProperty.PropertyName)
            {
                UpdateItemsSource();
                UpdateFont();
            }
            if(e.PropertyName == PickerView.SelectedIndexProperty.PropertyName)
            {
                UpdateSelectedIndex();
                UpdateFont();
            }
        }

        void UpdateItemsSource()
        {
            var list = new List<string>();
            if (Element.ItemsSource != null)
            {
                foreach (var item in Element.ItemsSource)
                {
                    // When ItemDisplay is set, it names a property read by reflection from each
                    // item; every item must have that property with a non-null value, or the call
                    // throws. Otherwise the item's own ToString text is shown.
                    if (!String.IsNullOrEmpty(Element.ItemDisplay))
                    {
                        var value = item.GetType().GetProperty(Element.ItemDisplay).GetValue(item, null).ToString();
                        list.Add(value);
                    }
                    else
                    {
                        list.Add(item.ToString());
                    }

                }
            }

            // An empty or null source leaves the picker's range and values as they were.
            if (list.Count > 0)
            {
                var maxValue = list.Count - 1;

                // If the wheel's current value is past the new last index, the element's selection
                // is pulled back to it; with 5 items and value 7, SelectedIndex becomes 4.
                if (maxValue < Control.Value)
                {
                    Element.SelectedIndex = maxValue;
                }

                // NumberPicker rejects a displayed-values array shorter than its current range, so
                // the order depends on direction: growing from MaxValue 4 to 9 sets the ten values
                // first, while shrinking from 9 to 4 lowers MaxValue first and then sets the five
                // values.
                bool hasToSetDisplayValueBeforeMaxValue = Control.MaxValue <= maxValue;
                if (hasToSetDisplayValueBeforeMaxValue)
                {
                    Control.SetDisplayedValues(list.ToArray());
                }


                Control.MaxValue = maxValue;
                Control.MinValue = 0;
                Control.WrapSelectorWheel = Element.IsCircularWheel;

                if (!hasToSetDisplayValueBeforeMaxValue)
                {
                    Control.SetDisplayedValues(list.ToArray());
                }

                // Blocking descendant focus keeps the inner text field from taking focus, so
                // values are chosen by scrolling rather than typing.
                Control.DescendantFocusability = DescendantFocusability.BlockDescendants;
            }


        }

        void UpdateSelectedIndex()
        {
            if (Element.SelectedIndex < Control.MinValue || Element.SelectedIndex > Control.MaxValue)
            {
                //We received an incorrect item index, so we ignore the call by returning.
                return;
            }
            Control.Value = Element.SelectedIndex;
        }

        void UpdateFont()
        {
            // FontFamily is used as an asset path, and the size is multiplied by screen density to
            // get pixels; FontSize 20 at density 2.0 gives 40 px.
            var typeface = Typeface.CreateFromAsset(Context.Assets, Element.FontFamily);
            var textAlign = ConvertTextAlign(Element.TextAlign);
            SetTextSize(Control, typeface, (float)(Element.FontSize * Context.Resources.DisplayMetrics.Density), Element.TextColor.ToAndroid(), textAlign);
        }

        void Control_ValueChanged(object sender, NumberPicker.ValueChangeEventArgs e)
        {
            // This raises a SelectedIndex change, which calls UpdateSelectedIndex with the value
            // the wheel already shows.
            Element.SelectedIndex = e.NewVal;
        }

        void SetTextSize(NumberPicker numberPicker, Typeface fontFamily, float textSizeInSp, Android.Graphics.Color textColor, Paint.Align textAlign)
        {
            var count = Control.ChildCount;
            for (int j = 0; j < count; ++j)
            {
                var child = numberPicker.GetChildAt(j);
                var childAsEditText = child as EditText;
                if (childAsEditText != null)
                {

                    // A failure here, such as a missing private field, is swallowed, and the
                    // remaining steps in this block, including the EditText styling, are skipped.
                    try
                    {
                        // The field held in selectionDividerField is the private paint that draws
                        // the wheel items, so color, size, typeface and alignment are set on it as
                        // well as on the visible text field.
                        var selectionDividerField = numberPicker.Class.GetDeclaredField("mSelectorWheelPaint");
                        selectionDividerField.Accessible = true;
                        ((Paint)selectionDividerField.Get(numberPicker)).Color = textColor;
                        ((Paint)selectionDividerField.Get(numberPicker)).TextSize = textSizeInSp;
                        ((Paint)selectionDividerField.Get(numberPicker)).SetTypeface(fontFamily);
                        ((Paint)selectionDividerField.Get(numberPicker)).TextAlign = textAlign;

                        var selectionDividerPaint = numberPicker.Class.GetDeclaredField("mSelectionDivider");
                        selectionDividerPaint.Accessible = true;
                        ColorDrawable colorDrawable = new ColorDrawable(UIConstants.DarkTealColor.ToAndroid());
                        selectionDividerPaint.Set(numberPicker, colorDrawable);

                        childAsEditText.Typeface = fontFamily;
                        childAsEditText.SetTextColor(textColor);
                        // The size is already in pixels, so the Px unit keeps it from being scaled
                        // again.
                        childAsEditText.SetTextSize(ComplexUnitType.Px, textSizeInSp);
                    }
                    catch (Exception)
                    {
                        // Ignore
                    }
                }
            }

            numberPicker.Invalidate();
        }

        Paint.Align ConvertTextAlign(Xamarin.Forms.TextAlignment textAlignment)
        {
            // End maps to Paint.Align.Left and Start to Paint.Align.Right; Center and any other
            // value give Center.
            switch (textAlignment)
            {
                case Xamarin.Forms.TextAlignment.End:
                    return Paint.Align.Left;

                case Xamarin.Forms.TextAlignment.Start:
                    return Paint.Align.Right;

                case Xamarin.Forms.TextAlignment.Center:
                    return Paint.Align.Center;
                default:
                    return Paint.Align.Center;
            }
        }
    }
}
