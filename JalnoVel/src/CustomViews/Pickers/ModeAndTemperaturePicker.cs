/*
 * A popup that lets the user pick an HVAC mode and, when the mode is Manual, a temperature in a
 * panel that expands below the mode selector. Its bindable properties are the public face, and
 * OnPropertyChanged forwards each change to the header label, the ModeSelector or the
 * TemperaturePicker. The mode and the temperature are also bound two ways to their controls, so
 * what the user picks comes back here. The temperature handed to the inner picker is held within
 * MinTemperatureValue and MaxTemperatureValue, whose defaults are the decimal extremes, so nothing
 * is limited until a caller sets them. A PropertyChanged handler on the mode selector opens or
 * closes the panel.
 */
using Expandable;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using System.Collections.Generic;
using Xamarin.Forms;

namespace JalnoVel.CustomViews.Pickers
{
    public class ModeAndTemperaturePicker : JalnoVel.Pages.Popups.Picker
    {
        private static readonly BindableProperty HeaderLabelTextProperty =
            BindableProperty.Create(nameof(HeaderLabelText),
                                    typeof(string),
                                    typeof(ModeAndTemperaturePicker),
                                    null,
                                    BindingMode.TwoWay);

        public static readonly BindableProperty ModeSelectorTypeProperty =
            BindableProperty.Create(nameof(ModeSelectorType),
                                    typeof(ModeSelector.ModeSelectorType),
                                    typeof(ModeAndTemperaturePicker),
                                    ModeSelector.ModeSelectorType.ShowAuto,
                                    BindingMode.TwoWay);

        /// <summary>
        /// Defaults to Auto. It is bound two ways to the selector's SelectedMode, which replaces
        /// the Off set in SetupUI once the binding applies and brings a tapped mode back here.
        /// </summary>
        public static readonly BindableProperty HVACModeSelectedProperty =
            BindableProperty.Create(nameof(HVACModeSelected),
                                    typeof(ThermoIceMode),
                                    typeof(ModeAndTemperaturePicker),
                                    ThermoIceMode.Auto,
                                    BindingMode.TwoWay);

        /// <summary>
        /// Bound two ways to the inner picker, which limits it to the min and max range and sends
        /// the wheel value back here.
        /// </summary>
        public static readonly BindableProperty TemperatureValueProperty =
            BindableProperty.Create(nameof(TemperatureValue),
                                    typeof(decimal),
                                    typeof(ModeAndTemperaturePicker),
                                    default(decimal),
                                    BindingMode.TwoWay);

        private static readonly BindableProperty ConfirmButtonImageSourceProperty =
            BindableProperty.Create(nameof(ConfirmButtonImageSource),
                                    typeof(string),
                                    typeof(ModeAndTemperaturePicker),
                                    null,
                                    BindingMode.TwoWay);

        /// <summary>
        /// Defaults to the Celsius list from UIConstants; assigning another list changes what the
        /// inner picker offers.
        /// </summary>
        private static readonly BindableProperty TemperatureIntValuesProperty =
            BindableProperty.Create(nameof(TemperatureIntValues),
                                    typeof(List<string>),
                                    typeof(ModeAndTemperaturePicker),
                                    UIConstants.TemperatureIntValues(TemperatureUnitMeasure.Celsius),
                                    BindingMode.TwoWay);

        /// <summary>
        /// The decimal.MaxValue and decimal.MinValue defaults let any temperature pass the range
        /// checks in OnPropertyChanged until real limits are set.
        /// </summary>
        private static readonly BindableProperty MaxTemperatureValueProperty =
            BindableProperty.Create(nameof(MaxTemperatureValue),
                                    typeof(decimal),
                                    typeof(TemperaturePicker),
                                    decimal.MaxValue,
                                    BindingMode.TwoWay);
        private static readonly BindableProperty MinTemperatureValueProperty =
              BindableProperty.Create(nameof(MinTemperatureValue),
                                      typeof(decimal),
                                      typeof(TemperaturePicker),
                                      decimal.MinValue,
                                      BindingMode.TwoWay);

        private Label _headerLabel;
        private ModeSelector _modeSelector;
        private TemperaturePicker _temperaturePicker;

        public string HeaderLabelText
        {
            get => (string)GetValue(HeaderLabelTextProperty);
            set => SetValue(HeaderLabelTextProperty, value);
        }

        public ModeSelector.ModeSelectorType ModeSelectorType
        {
            get => (ModeSelector.ModeSelectorType)GetValue(ModeSelectorTypeProperty);
            set => SetValue(ModeSelectorTypeProperty, value);
        }

        public ThermoIceMode HVACModeSelected
        {
            get => (ThermoIceMode)GetValue(HVACModeSelectedProperty);
            set => SetValue(HVACModeSelectedProperty, value);
        }

        public decimal TemperatureValue
        {
            get => (decimal)GetValue(TemperatureValueProperty);
            set => SetValue(TemperatureValueProperty, value);
        }

        public string ConfirmButtonImageSource
        {
            get => (string)GetValue(ConfirmButtonImageSourceProperty);
            set => SetValue(ConfirmButtonImageSourceProperty, value);
        }

        public List<string> TemperatureIntValues
        {
            get => (List<string>)GetValue(TemperatureIntValuesProperty);
            set => SetValue(TemperatureIntValuesProperty, value);
        }

        public decimal MaxTemperatureValue
        {
            get => (decimal)GetValue(MaxTemperatureValueProperty);
            set => SetValue(MaxTemperatureValueProperty, value);
        }
        public decimal MinTemperatureValue
        {
            get => (decimal)GetValue(MinTemperatureValueProperty);
            set => SetValue(MinTemperatureValueProperty, value);
        }

        public ModeAndTemperaturePicker() : base()
        {
            SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName != null)
            {
                // This check is a separate if; the checks after it form one else-if chain, so a
                // property name matches at most one branch there.
                if (propertyName.Equals(HeaderLabelTextProperty.PropertyName))
                {
                    _headerLabel.Text = HeaderLabelText;
                }
                if (propertyName.Equals(TemperatureValueProperty.PropertyName))
                {
                    // For example, with limits 5 and 30, a value of 32 sends 30 to the inner
                    // picker, 3 sends 5, and 21.5 goes through unchanged. A limit changed later
                    // goes to the inner picker's MinValue or MaxValue but does not re-clamp the
                    // current value here.
                    if (TemperatureValue > MaxTemperatureValue)
                    {
                        _temperaturePicker.TemperatureValue = MaxTemperatureValue;
                    }
                    else if (TemperatureValue < MinTemperatureValue)
                    {
                        _temperaturePicker.TemperatureValue = MinTemperatureValue;
                    }
                    else
                    {
                        _temperaturePicker.TemperatureValue = TemperatureValue;
                    }
                }
                else if (propertyName.Equals(ConfirmButtonImageSourceProperty.PropertyName))
                {
                    // Replaces the image SetupUI set, so a caller can change the look of the
                    // confirm button.
                    ConfirmButtonImage = ConfirmButtonImageSource;
                }
                else if (propertyName.Equals(ModeSelectorTypeProperty.PropertyName))
                {
                    _modeSelector.Type = ModeSelectorType;
                }
                else if (propertyName.Equals(TemperatureIntValuesProperty.PropertyName))
                {
                    _temperaturePicker.TemperatureIntValues = TemperatureIntValues;
                }
                else if (propertyName.Equals(MaxTemperatureValueProperty.PropertyName))
                {
                    _temperaturePicker.MaxValue = MaxTemperatureValue;
                }
                else if (propertyName.Equals(MinTemperatureValueProperty.PropertyName))
                {
                    _temperaturePicker.MinValue = MinTemperatureValue;
                }
            }
        }

        private void SetupUI()
        {
            // Starts on Off until the binding below applies HVACModeSelected.
            _modeSelector = new ModeSelector()
            {
                IsWhiteStyle = true,
                SelectedMode = ThermoIceMode.Off
            };
            _modeSelector.SetBinding(ModeSelector.SelectedModeProperty, new Binding(nameof(HVACModeSelected), BindingMode.TwoWay, source: this));

            // Seeded with the current list and limits, because OnPropertyChanged only forwards
            // changes made afterwards.
            _temperaturePicker = new TemperaturePicker
            {
                TextColor = UIConstants.DarkTealColor,
                TemperatureIntValues = TemperatureIntValues,
                MaxValue = MaxTemperatureValue,
                MinValue = MinTemperatureValue,
            };

            // TwoWay, so the value picked on the wheels comes back to TemperatureValue.
            _temperaturePicker.SetBinding(TemperaturePicker.TemperatureValueProperty,
                new Binding(nameof(TemperatureValue),
                            BindingMode.TwoWay,
                            source: this));

            // The DataTemplate returns the same _temperaturePicker instance each time, so values
            // forwarded to that field reach the control shown in the panel.
            var temperaturePicker = new ExpandableView()
            {
                ExpandAnimationEasing = Easing.CubicInOut,
                SecondaryViewTemplate = new DataTemplate(() => _temperaturePicker)
            };

            _modeSelector.PropertyChanged += (sender, args) =>
            {
                // Expands only for Manual; any other mode, such as Auto or Off, collapses the
                // panel and hides the temperature.
                if (args.PropertyName.Equals(ModeSelector.SelectedModeProperty.PropertyName))
                {
                    temperaturePicker.IsExpanded = _modeSelector.SelectedMode.Equals(ThermoIceMode.Manual);
                }
            };

            _headerLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                TextColor = UIConstants.DarkTealColor,
                Text = HeaderLabelText,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding16),
            };

            // Default button images, replaced later if ConfirmButtonImageSource is set.
            CancelButtonImage = "cancel_blue";
            ConfirmButtonImage = "done_blue";

            // From top to bottom: the header, the mode selector, then the expandable temperature
            // panel.
            var layout = new StackLayout
            {
                BackgroundColor = System.Drawing.Color.White,
                Spacing = UIConstants.Padding8,
                Padding = UIConstants.Padding16,
                Children =
                {
                    _headerLabel,
                    _modeSelector,
                    temperaturePicker,
                }
            };

            Content = layout;
        }
    }
}
