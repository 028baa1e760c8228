/*
 * Two wheels for a temperature: the integer part from TemperatureIntValues and the tenths from
 * TemperatureDecimalValues. TemperatureValue moves the wheels to its digits; turning a wheel builds
 * the value from the two shown items and holds it within MinValue and MaxValue, so with a maximum
 * of 30 the wheels showing 30 and 5 give 30.0 and move back to it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using Xamarin.Forms;
using XamForms.PickerView;

namespace JalnoVel.CustomViews.Pickers
{
    /// <summary>
    /// Keeps two wheels in step with TemperatureValue. Wheel turns write a clamped value, and value
    /// changes move the wheels, with _doNotUpdate stopping the loop between them.
    /// </summary>
    public class TemperaturePicker : ContentView
    {
        /// <summary>
        /// TwoWay, so a value built from the wheels reaches a bound source such as an outer popup.
        /// </summary>
        public static readonly BindableProperty TemperatureValueProperty =
            BindableProperty.Create(nameof(TemperatureValue), typeof(decimal), typeof(TemperaturePicker), 0m, BindingMode.TwoWay);

        /// <summary>
        /// With the default extremes, the clamp in UpdateValueFromWheels has no effect. Changing a
        /// limit later does not re-clamp the current TemperatureValue, because OnPropertyChanged
        /// has no branch for it; it only affects the next wheel turn.
        /// </summary>
        public static readonly BindableProperty MinValueProperty =
            BindableProperty.Create(nameof(MinValue), typeof(decimal), typeof(TemperaturePicker), decimal.MinValue);

        public static readonly BindableProperty MaxValueProperty =
            BindableProperty.Create(nameof(MaxValue), typeof(decimal), typeof(TemperaturePicker), decimal.MaxValue);

        public static readonly BindableProperty TemperatureIntValuesProperty =
            BindableProperty.Create(nameof(TemperatureIntValues), typeof(List<string>), typeof(TemperaturePicker),
                UIConstants.TemperatureIntValues(TemperatureUnitMeasure.Celsius));

        public static readonly BindableProperty TemperatureDecimalValuesProperty =
            BindableProperty.Create(nameof(TemperatureDecimalValues), typeof(List<string>), typeof(TemperaturePicker),
                UIConstants.TemperatureDecimalValues);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TemperaturePicker), UIConstants.DarkTealColor);

        public decimal TemperatureValue
        {
            get => (decimal)GetValue(TemperatureValueProperty);
            set => SetValue(TemperatureValueProperty, value);
        }

        public decimal MinValue
        {
            get => (decimal)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        public decimal MaxValue
        {
            get => (decimal)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        public List<string> TemperatureIntValues
        {
            get => (List<string>)GetValue(TemperatureIntValuesProperty);
            set => SetValue(TemperatureIntValuesProperty, value);
        }

        public List<string> TemperatureDecimalValues
        {
            get => (List<string>)GetValue(TemperatureDecimalValuesProperty);
            set => SetValue(TemperatureDecimalValuesProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        private PickerView _intPicker;
        private PickerView _decimalPicker;
        private Label _separatorLabel;

        /// <summary>
        /// True while the wheels are moved to TemperatureValue, so their change handlers do not
        /// write a value back in the middle of the move.
        /// </summary>
        private bool _doNotUpdate;

        public TemperaturePicker()
        {
            SetupUI();
        }

        /// <summary>
        /// Each list change resets the wheel's items and re-runs UpdateWheels, because wheel
        /// indexes depend on the list's contents.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == TemperatureValueProperty.PropertyName)
            {
                UpdateWheels();
            }
            else if (propertyName == TemperatureIntValuesProperty.PropertyName)
            {
                _intPicker.ItemsSource = TemperatureIntValues;
                UpdateWheels();
            }
            else if (propertyName == TemperatureDecimalValuesProperty.PropertyName)
            {
                _decimalPicker.ItemsSource = TemperatureDecimalValues;
                UpdateWheels();
            }
            else if (propertyName == TextColorProperty.PropertyName)
            {
                _intPicker.TextColor = TextColor;
                _decimalPicker.TextColor = TextColor;
                _separatorLabel.TextColor = TextColor;
            }
        }

        private void SetupUI()
        {
            // The width comes from the platform: 66 on Android and 55 elsewhere.
            _intPicker = new PickerView
            {
                WidthRequest = Device.RuntimePlatform.Equals(Device.Android) ? 66 : 55,
                FontSize = UIConstants.FontSize25,
                FontFamily = UIConstants.FontSemiBold,
                TextColor = TextColor,
                IsCircularWheel = false,
                ItemsSource = TemperatureIntValues
            };
            // Both wheels call the same method, which reads both indexes and rebuilds the whole
            // value.
            _intPicker.SelectedIndexChanged += (sender, args) => UpdateValueFromWheels();

            _decimalPicker = new PickerView
            {
                WidthRequest = Device.RuntimePlatform.Equals(Device.Android) ? 66 : 55,
                FontSize = UIConstants.FontSize25,
                FontFamily = UIConstants.FontSemiBold,
                TextColor = TextColor,
                IsCircularWheel = false,
                ItemsSource = TemperatureDecimalValues
            };
            _decimalPicker.SelectedIndexChanged += (sender, args) => UpdateValueFromWheels();

            _separatorLabel = new Label
            {
                Style = UIConstants.SemiBold16TextStyle,
                TextColor = TextColor,
                Text = ".",
                VerticalOptions = LayoutOptions.Center
            };

            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Children = { _intPicker, _separatorLabel, _decimalPicker }
            };

            // Moves the new wheels to the current value, 0 unless one was set before.
            UpdateWheels();
        }

        /// <summary>
        /// 21.5 selects "21" and "5"; a value whose digits are not in the lists leaves that wheel
        /// where it is.
        /// </summary>
        private void UpdateWheels()
        {
            // Returns if called before SetupUI has created the wheels.
            if (_intPicker == null) return;

            var integerPart = decimal.Truncate(TemperatureValue);
            // Truncate keeps the sign in the integer part and Abs drops it from the digit, so -3.7
            // gives "-3" and 7. Math.Round on a decimal rounds halves to even by default, so 21.25
            // gives 2.5 and then 2, while 21.46 gives 5.
            var decimalDigit = (int)Math.Abs(Math.Round((TemperatureValue - integerPart) * 10));

            _doNotUpdate = true;
            // The integer part is formatted with the invariant culture to match the invariant
            // parsing in UpdateValueFromWheels.
            var intIndex = TemperatureIntValues?.IndexOf(integerPart.ToString(CultureInfo.InvariantCulture)) ?? -1;
            if (intIndex >= 0) _intPicker.SelectedIndex = intIndex;
            var decimalIndex = TemperatureDecimalValues?.IndexOf(decimalDigit.ToString()) ?? -1;
            if (decimalIndex >= 0) _decimalPicker.SelectedIndex = decimalIndex;
            _doNotUpdate = false;
        }

        private void UpdateValueFromWheels()
        {
            // Returns when either list is null or either wheel's index is outside its list, for
            // example -1 before anything is selected, so only two real items are ever parsed.
            if (_doNotUpdate || TemperatureIntValues == null || TemperatureDecimalValues == null) return;
            if (_intPicker.SelectedIndex < 0 || _intPicker.SelectedIndex >= TemperatureIntValues.Count) return;
            if (_decimalPicker.SelectedIndex < 0 || _decimalPicker.SelectedIndex >= TemperatureDecimalValues.Count) return;

            var integerPart = decimal.Parse(TemperatureIntValues[_intPicker.SelectedIndex], CultureInfo.InvariantCulture);
            var decimalPart = decimal.Parse(TemperatureDecimalValues[_decimalPicker.SelectedIndex], CultureInfo.InvariantCulture) / 10;
            // The tenths are subtracted for a negative integer part, so "-3" and "7" give -3.7
            // rather than -2.3.
            var value = integerPart < 0 ? integerPart - decimalPart : integerPart + decimalPart;

            // Clamps to the limits. For example, with a minimum of 5 and the wheels showing 4 and
            // 8, 4.8 becomes 5.
            value = Math.Min(Math.Max(value, MinValue), MaxValue);

            // When the clamped value differs, the setter raises a change and OnPropertyChanged
            // moves the wheels.
            if (value != TemperatureValue)
            {
                TemperatureValue = value;
            }
            else
            {
                // An equal value raises no change, so the wheels are moved here instead. With a
                // minimum of 5 and a current value of 5.0, turning to 4 clamps back to 5 and moves
                // the integer wheel back to "5".
                UpdateWheels();
            }
        }
    }
}
