// Stands in for XamForms.PickerView (its shared part; the Android renderer is in 002): a wheel picker's bindable
// properties, with SelectedIndexChanged raised whenever SelectedIndex changes.
using System;
using System.Collections;
using Xamarin.Forms;

namespace XamForms.PickerView
{
    public class PickerView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(PickerView));
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(PickerView), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((PickerView)b).SelectedIndexChanged?.Invoke(b, EventArgs.Empty));
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(PickerView));
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(PickerView), -1d);
        public static readonly BindableProperty TextAlignProperty = BindableProperty.Create(nameof(TextAlign), typeof(TextAlignment), typeof(PickerView), TextAlignment.Center);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(PickerView), Color.Black);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public TextAlignment TextAlign { get => (TextAlignment)GetValue(TextAlignProperty); set => SetValue(TextAlignProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public bool IsCircularWheel { get; set; } = true;
        public string ItemDisplay { get; set; }

        public event EventHandler SelectedIndexChanged;
    }
}
