/*
 * A popup for picking a temperature: it wraps a TemperaturePicker in a white panel under a header
 * and a min–max range label, and hands the chosen value to OnDismiss when the confirm button is
 * pressed. Bindable properties set from outside are pushed into the inner picker inside
 * OnPropertyChanged, and TemperatureValue is clamped to MinValue and MaxValue on the way. The
 * inner picker's TemperatureValue is two-way bound to this popup's TemperatureValue, so scrolling
 * the wheel updates the value here as well. The constructor must run SetupUI before any property
 * changes arrive, because the change handler writes to the labels and the picker that SetupUI
 * creates.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using JalnoVel.Libraries;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using JalnoVel.Pages.Popups;
using JalnoVel.Resources;
using Rg.Plugins.Popup.Services;
using static JalnoVel.Pages.UIConstants;

namespace JalnoVel.CustomViews.Pickers
{
    /// <summary>
    /// Relies on the base popup for _rightButton, OnDismiss and the button image properties used in
    /// SetupUI.
    /// </summary>
    public class TemperaturePopupPicker : JalnoVel.Pages.Popups.Picker
    {
        /// <summary>
        /// The header label shows HeaderText. The range label shows MinValue and MaxValue through a
        /// localized format string.
        /// </summary>
        private Label _headerLabel, _rangeLabel;
        private TemperaturePicker _temperaturePicker;
        private TemperatureUnitMeasure _temperatureUnitMeasure;

        /// <summary>
        /// Its default binding mode is one-way, but SetupUI binds the inner picker to it two-way,
        /// so it also receives the user's scrolled value.
        /// </summary>
        public static readonly BindableProperty TemperatureValueProperty = BindableProperty.Create(
            propertyName: nameof(TemperatureValue),
            returnType: typeof(decimal),
            declaringType: typeof(TemperaturePopupPicker),
            defaultValue: 9999m,
            defaultBindingMode: BindingMode.OneWay
        );

        public decimal TemperatureValue
        {
            get => (decimal)GetValue(TemperaturePopupPicker.TemperatureValueProperty);
            set => SetValue(TemperaturePopupPicker.TemperatureValueProperty, value);
        }

        private static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(
            propertyName: nameof(HeaderText),
            returnType: typeof(string),
            declaringType: typeof(TemperaturePopupPicker),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay
        );

        public string HeaderText
        {
            get => (string)GetValue(TemperaturePopupPicker.HeaderTextProperty);
            set => SetValue(TemperaturePopupPicker.HeaderTextProperty, value);
        }

        /// <summary>
        /// The default list is created once, when the type is initialised. Every popup that doesn't
        /// set its own list shares that same instance.
        /// </summary>
        private static readonly BindableProperty TemperatureIntValuesProperty = BindableProperty.Create(
            propertyName: nameof(TemperatureIntValues),
            returnType: typeof(List<string>),
            declaringType: typeof(TemperaturePopupPicker),
            defaultValue: UIConstants.TemperatureIntValues(TemperatureUnitMeasure.Celsius),
            defaultBindingMode: BindingMode.OneWay
        );

        public List<string> TemperatureIntValues
        {
            get => (List<string>)GetValue(TemperaturePopupPicker.TemperatureIntValuesProperty);
            set => SetValue(TemperaturePopupPicker.TemperatureIntValuesProperty, value);
        }

        private static readonly BindableProperty TemperatureDecimalValuesProperty = BindableProperty.Create(
            propertyName: nameof(TemperatureDecimalValues),
            returnType: typeof(List<string>),
            declaringType: typeof(TemperaturePopupPicker),
            defaultValue: UIConstants.TemperatureDecimalValues,
            defaultBindingMode: BindingMode.OneWay
        );

        public List<string> TemperatureDecimalValues
        {
            get => (List<string>)GetValue(TemperaturePopupPicker.TemperatureDecimalValuesProperty);
            set => SetValue(TemperaturePopupPicker.TemperatureDecimalValuesProperty, value);
        }

        /// <summary>
        /// Left at decimal.MaxValue, it puts no upper limit on the clamp in OnPropertyChanged.
        /// </summary>
        private static readonly BindableProperty MaxValueProperty = BindableProperty.Create(
            propertyName: nameof(MaxValue),
            returnType: typeof(decimal),
            declaringType: typeof(TemperaturePopupPicker),
            defaultValue: decimal.MaxValue,
            defaultBindingMode: BindingMode.OneWay
        );

        public decimal MaxValue
        {
            get => (decimal)GetValue(TemperaturePopupPicker.MaxValueProperty);
            set => SetValue(TemperaturePopupPicker.MaxValueProperty, value);
        }

        /// <summary>
        /// Left at decimal.MinValue, it puts no lower limit on the clamp, and ForceMinValue treats
        /// that value as "not set".
        /// </summary>
        private static readonly BindableProperty MinValueProperty = BindableProperty.Create(
            propertyName: nameof(MinValue),
            returnType: typeof(decimal),
            declaringType: typeof(TemperaturePopupPicker),
            defaultValue: decimal.MinValue,
            defaultBindingMode: BindingMode.OneWay
        );

        public decimal MinValue
        {
            get => (decimal)GetValue(TemperaturePopupPicker.MinValueProperty);
            set => SetValue(TemperaturePopupPicker.MinValueProperty, value);
        }

        /// <summary>
        /// ForceMinValue checks MinValue only when this property changes, so MinValue has to be set
        /// first for the reset to the minimum to happen.
        /// </summary>
        private static readonly BindableProperty ForceInitValueProperty = BindableProperty.Create(
            propertyName: nameof(ForceInitValue),
            returnType: typeof(bool),
            declaringType: typeof(TemperaturePopupPicker),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay
        );

        public bool ForceInitValue
        {
            get => (bool)GetValue(TemperaturePopupPicker.ForceInitValueProperty);
            set => SetValue(TemperaturePopupPicker.ForceInitValueProperty, value);
        }

        public TemperaturePopupPicker(TemperatureUnitMeasure temperatureUnitMeasure)
        {
            _temperatureUnitMeasure = temperatureUnitMeasure;
            SetupUI();
        }

        /// <summary>
        /// Each branch reacts to exactly one property name. Changing MinValue or MaxValue updates
        /// the inner limits and the range label, but it doesn't re-clamp the current
        /// TemperatureValue.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName?.Equals(TemperaturePopupPicker.HeaderTextProperty.PropertyName) == true)
            {
                _headerLabel.Text = HeaderText;
            }

            if (propertyName?.Equals(TemperaturePopupPicker.TemperatureValueProperty.PropertyName) == true)
            {
                // Example with MinValue 16 and MaxValue 28: a value of 30 sends 28 to the inner
                // picker, and 10 sends 16. Through the two-way binding the clamped value is
                // written back into TemperatureValue, which runs this branch once more, now inside
                // the range.
                if (TemperatureValue > MaxValue)
                {
                    _temperaturePicker.TemperatureValue = MaxValue;
                }
                else if (TemperatureValue < MinValue)
                {
                    _temperaturePicker.TemperatureValue = MinValue;
                }
                else
                {
                    _temperaturePicker.TemperatureValue = TemperatureValue;
                }
            }

            if (propertyName?.Equals(TemperaturePopupPicker.TemperatureIntValuesProperty.PropertyName) == true)
            {
                _temperaturePicker.TemperatureIntValues = TemperatureIntValues;
            }

            if (propertyName?.Equals(TemperaturePopupPicker.TemperatureDecimalValuesProperty.PropertyName) == true)
            {
                _temperaturePicker.TemperatureDecimalValues = TemperatureDecimalValues;
            }

            if (propertyName?.Equals(TemperaturePopupPicker.MaxValueProperty.PropertyName) == true)
            {
                _temperaturePicker.MaxValue = MaxValue;
                // Both limit branches rebuild the label from the two current values. Until both
                // limits are set, one side of the label shows the other limit's extreme default.
                _rangeLabel.Text = string.Format(
                    AppLocalizations.temperature_popup_picker_header_range_title,
                    MinValue,
                    MaxValue
                );
            }

            if (propertyName?.Equals(TemperaturePopupPicker.MinValueProperty.PropertyName) == true)
            {
                _temperaturePicker.MinValue = MinValue;
                _rangeLabel.Text = string.Format(
                    AppLocalizations.temperature_popup_picker_header_range_title,
                    MinValue,
                    MaxValue
                );
            }

            if (propertyName?.Equals(TemperaturePopupPicker.ForceInitValueProperty.PropertyName) == true)
            {
                // Runs only when ForceInitValue itself changes, not when MinValue changes later.
                ForceMinValue();
            }
        }

        /// <summary>
        /// Forces the initialization value.
        /// </summary>
        private void ForceMinValue()
        {
            // A MinValue still at decimal.MinValue means no minimum was given, so the inner picker
            // is left untouched.
            if (ForceInitValue && MinValue != decimal.MinValue)
            {
                _temperaturePicker.TemperatureValue = MinValue;
            }
        }

        /// <summary>
        /// Setups the user interface.
        /// </summary>
        private void SetupUI()
        {
            _headerLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = UIConstants.DarkTealColor,
                VerticalOptions = LayoutOptions.End,
            };

            _rangeLabel = new Label
            {
                Style = UIConstants.Regular12TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = UIConstants.DarkTealColor,
                VerticalOptions = LayoutOptions.End,
            };

            _temperaturePicker = new TemperaturePicker
            {
                TextColor = UIConstants.DarkTealColor
            };
            // The two-way binding keeps the inner picker and this popup's TemperatureValue in step
            // in both directions. That is why the confirm command can read the result straight
            // from TemperatureValue.
            _temperaturePicker.SetBinding(TemperaturePicker.TemperatureValueProperty, new Binding(
                "TemperatureValue", BindingMode.TwoWay, source: this));

            Content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, UIConstants.Padding24),
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Spacing = UIConstants.Padding4,
                        HorizontalOptions = LayoutOptions.Center,
                        Children =
                        {
                            _headerLabel,
                            _rangeLabel
                        }
                    },
                    _temperaturePicker
                }
            };
            
            // Right button command override
            _rightButton.Command = new TKCommand(() =>
            {
                // PopAsync isn't awaited, so OnDismiss runs right after the close starts, not
                // after the popup has gone.
                PopupNavigation.Instance.PopAsync();

                // TemperatureValue already holds the clamped or scrolled value, because the
                // binding has kept it up to date.
                OnDismiss?.Invoke(
                    /* IsConfirmed */ true,
                    /* SelectedRow */ -2,
                    /* SelectedValue */ TemperatureValue);
            });

            // Image names of the cancel and confirm buttons, set after the command override so
            // that both buttons use the same image set.
            CancelButtonImage = "cancel_blue";
            ConfirmButtonImage = "done_blue";
        }
    }
}
