/*
 * Draws a set of tappable thermostat mode icons over a line image inside an AbsoluteLayout, with a
 * centred label naming the selected mode. A tap goes through OnItemClick, which moves the previous
 * SelectedMode into LastSelectedMode, sets the new one, and passes it with the thermostat taken
 * from the binding context to SelectedModeCommand. Bindable property changes reach
 * OnPropertyChanged, which refreshes the label, the icon images, the line tint or the icon layout.
 * UpdateUIForSelectedMode picks an active or inactive image for each icon from SelectedMode and
 * IsWhiteStyle. SetupUI has to run before any of these, because they all write to the controls it
 * creates.
 */
using System;
using System.Windows.Input;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Libraries;
using JalnoVel.Libraries.Renderers;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.PageModels.ThermostatPageModels;
using JalnoVel.Pages;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    public class ModeSelector : ContentView
    {
        /// <summary>
        /// Taken from the binding context when that context is a Thermostat, and sent with every
        /// tap; it stays null until such a context arrives, and a context of another type keeps the
        /// previous value.
        /// </summary>
        private Thermostat _thermostat;
        private Label _modeLabel;
        private AbsoluteLayout _mainAbsoluteLayout;

        private TintedImage _lineImage;
        private TintedImage _offMode;
        private TintedImage _economyMode;
        private TintedImage _precomfortMode;
        private TintedImage _comfortMode;
        private TintedImage _manualMode;
        private TintedImage _autoMode;

        /// <summary>
        /// Margins for the line image, used in SetupUI and again in the HideAuto layout; the right
        /// margin is one less than the left.
        /// </summary>
        private readonly int _lineHorizontalPadding = 22;
        private readonly int _lineVerticalPadding = 28;

        /// <summary>
        /// ShowAuto, the default, keeps all six icons; HideAuto removes the auto icon, moves the
        /// other five and swaps in a different line image.
        /// </summary>
        public enum ModeSelectorType
        {
            ShowAuto,
            HideAuto
        }

        private static readonly BindableProperty TypeProperty =
            BindableProperty.Create(propertyName: nameof(Type),
                returnType: typeof(ModeSelectorType),
                declaringType: typeof(ModeSelector),
                defaultValue: ModeSelectorType.ShowAuto,
                defaultBindingMode: BindingMode.OneWay);
        public ModeSelectorType Type
        {
            get => (ModeSelectorType)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        public static readonly BindableProperty IsWhiteStyleProperty =
            BindableProperty.Create(propertyName: nameof(IsWhiteStyle),
                returnType: typeof(bool),
                declaringType: typeof(ModeSelector),
                defaultValue: false,
                defaultBindingMode: BindingMode.OneWay);
        public bool IsWhiteStyle
        {
            get => (bool)GetValue(IsWhiteStyleProperty);
            set => SetValue(IsWhiteStyleProperty, value);
        }

        /// <summary>
        /// Defaults to Manual; a change redraws the label and icons only while
        /// SelectedModeIsVisible is true.
        /// </summary>
        public static readonly BindableProperty SelectedModeProperty =
            BindableProperty.Create(propertyName: nameof(SelectedMode),
                returnType: typeof(ThermoIceMode),
                declaringType: typeof(ModeSelector),
                defaultValue: ThermoIceMode.Manual,
                defaultBindingMode: BindingMode.OneWay);
        public ThermoIceMode SelectedMode
        {
            get => (ThermoIceMode)GetValue(SelectedModeProperty);
            set => SetValue(SelectedModeProperty, value);
        }

        /// <summary>
        /// Written by OnItemClick just before SelectedMode changes, so it holds the mode that was
        /// selected before the last tap.
        /// </summary>
        public static readonly BindableProperty LastSelectedModeProperty =
            BindableProperty.Create(propertyName: nameof(LastSelectedMode),
                returnType: typeof(ThermoIceMode),
                declaringType: typeof(ModeSelector),
                defaultValue: ThermoIceMode.Auto,
                defaultBindingMode: BindingMode.OneWay);
        public ThermoIceMode LastSelectedMode
        {
            get => (ThermoIceMode)GetValue(LastSelectedModeProperty);
            set => SetValue(LastSelectedModeProperty, value);
        }

        /// <summary>
        /// Receives a ThermoIceSelectedModeParameters after each tap; when null, a tap only updates
        /// this view.
        /// </summary>
        public static readonly BindableProperty SelectedModeCommandProperty =
            BindableProperty.Create(propertyName: nameof(SelectedModeCommand),
                returnType: typeof(ICommand),
                declaringType: typeof(ModeSelector),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay);
        public ICommand SelectedModeCommand
        {
            get => (ICommand)GetValue(SelectedModeCommandProperty);
            set => SetValue(SelectedModeCommandProperty, value);
        }

        private static readonly BindableProperty ModeLabelIsVisibleProperty =
            BindableProperty.Create(propertyName: nameof(ModeLabelIsVisible),
                returnType: typeof(bool),
                declaringType: typeof(ModeSelector),
                defaultValue: true,
                defaultBindingMode: BindingMode.OneWay);
        public bool ModeLabelIsVisible
        {
            get => (bool)GetValue(ModeLabelIsVisibleProperty);
            set => SetValue(ModeLabelIsVisibleProperty, value);
        }

        /// <summary>
        /// When false, every icon shows its inactive image and SelectedMode changes leave the label
        /// and icons as they are; setting it back to true redraws from SelectedMode.
        /// </summary>
        private static readonly BindableProperty SelectedModeIsVisibleProperty =
            BindableProperty.Create(propertyName: nameof(SelectedModeIsVisible),
                returnType: typeof(bool),
                declaringType: typeof(ModeSelector),
                defaultValue: true,
                defaultBindingMode: BindingMode.OneWay);
        public bool SelectedModeIsVisible
        {
            get => (bool)GetValue(SelectedModeIsVisibleProperty);
            set => SetValue(SelectedModeIsVisibleProperty, value);
        }

        /// <summary>
        /// SetupUI comes first because UpdateUIForSelectedMode writes to the controls it creates;
        /// the first draw uses the defaults, so Manual is shown as selected in the non-white style.
        /// </summary>
        public ModeSelector()
        {
            SetupUI();
            UpdateUIForSelectedMode();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is Thermostat thermostat)
            {
                _thermostat = thermostat;
            }
        }

        /// <summary>
        /// Each block handles one bindable property by name; a null name matches none of them.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName != null &&
                propertyName.Equals(SelectedModeProperty.PropertyName))
            {
                if (SelectedModeIsVisible)
                {
                    // The label shows the upper-cased display value of the mode, or an empty
                    // string when there is no display value.
                    _modeLabel.Text = EnumExtensions<ThermoIceMode>.GetDisplayValue(SelectedMode)?.ToUpper() ?? "";
                    UpdateUIForSelectedMode();
                }
            }
            
            if (propertyName != null &&
                propertyName.Equals(ModeLabelIsVisibleProperty.PropertyName))
            {
                _modeLabel.IsVisible = ModeLabelIsVisible;
            }

            if (propertyName != null &&
                propertyName.Equals(IsWhiteStyleProperty.PropertyName))
            {
                // The white style tints the line dark teal, the other style leaves it untinted;
                // the icons are redrawn so their images switch between the white and plain
                // variants.
                _lineImage.TintColor = IsWhiteStyle ? UIConstants.DarkTealColor : Color.Transparent;
                UpdateUIForSelectedMode();
            }

            if (propertyName != null &&
                propertyName.Equals(TypeProperty.PropertyName))
            {
                // Positions are proportional: Off sits at the top left (0,0), Precomfort at the
                // bottom centre (0.5,1), Economy and Comfort mirror each other at 0.2 and 0.79
                // across at 0.73 down, and Manual takes the top-right slot (1,0) that Auto holds
                // in the six-icon layout.
                if (Type.Equals(ModeSelectorType.HideAuto))
                {
                    AbsoluteLayout.SetLayoutBounds(_offMode, new Rectangle(0, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                    AbsoluteLayout.SetLayoutFlags(_offMode, AbsoluteLayoutFlags.PositionProportional);

                    AbsoluteLayout.SetLayoutBounds(_economyMode, new Rectangle(0.2, 0.73, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                    AbsoluteLayout.SetLayoutFlags(_economyMode, AbsoluteLayoutFlags.PositionProportional);

                    AbsoluteLayout.SetLayoutBounds(_precomfortMode, new Rectangle(0.5, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                    AbsoluteLayout.SetLayoutFlags(_precomfortMode, AbsoluteLayoutFlags.PositionProportional);

                    AbsoluteLayout.SetLayoutBounds(_comfortMode, new Rectangle(0.79, 0.73, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                    AbsoluteLayout.SetLayoutFlags(_comfortMode, AbsoluteLayoutFlags.PositionProportional);

                    AbsoluteLayout.SetLayoutBounds(_manualMode, new Rectangle(1, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                    AbsoluteLayout.SetLayoutFlags(_manualMode, AbsoluteLayoutFlags.PositionProportional);

                    // Once removed, the auto icon is neither shown nor tappable, though
                    // UpdateUIForSelectedMode still sets its image.
                    _mainAbsoluteLayout.Children.Remove(_autoMode);

                    _lineImage.Source = "mode_profile_selector_line";
                    // Same side and top margins as the six-icon line, but a bottom margin of 15
                    // instead of 10 to fit the other line image.
                    _lineImage.Margin = new Thickness(_lineHorizontalPadding, _lineVerticalPadding, _lineHorizontalPadding - 1, 15);
                }
            }

            if (propertyName != null &&
                propertyName.Equals(SelectedModeIsVisibleProperty.PropertyName))
            {
                // Hiding puts every icon on its inactive image; showing again redraws from the
                // current SelectedMode.
                if (!SelectedModeIsVisible)
                {
                    HideIcon();
                }
                else
                {
                    UpdateUIForSelectedMode();
                }
            }
        }

        /// <summary>
        /// Builds the label, the six icons and the line, and places each with PositionProportional
        /// flags, so the X and Y of each Rectangle are fractions of the free space and the size is
        /// automatic; for example, Economy at (0.15, 0.65) sits 15% across and 65% down.
        /// </summary>
        private void SetupUI()
        {
            _modeLabel = new Label
            {
                Style = UIConstants.Bold16TextStyle,
                TextColor = UIConstants.DarkTealColor
            };
            AbsoluteLayout.SetLayoutBounds(_modeLabel, new Rectangle(0.5, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_modeLabel, AbsoluteLayoutFlags.PositionProportional);

            // The dark teal alpha tint only lasts until UpdateIcon sets it to Transparent, which
            // the constructor runs straight after this method.
            _offMode = new TintedImage
            {
                TintColor = UIConstants.DarkTealAlphaColor,
                Command = new TKCommand(() =>
                {
                    OnItemClick(ThermoIceMode.Off);
                })
            };
            AbsoluteLayout.SetLayoutBounds(_offMode, new Rectangle(0, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_offMode, AbsoluteLayoutFlags.PositionProportional);

            _economyMode = new TintedImage
            {
                TintColor = UIConstants.DarkTealAlphaColor,
                Margin = new Thickness(2, 2, 0, 0),
                Command = new TKCommand(() =>
                {
                    OnItemClick(ThermoIceMode.Economy);
                })
            };
            AbsoluteLayout.SetLayoutBounds(_economyMode, new Rectangle(0.15, 0.65, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_economyMode, AbsoluteLayoutFlags.PositionProportional);

            _precomfortMode = new TintedImage
            {
                TintColor = UIConstants.DarkTealAlphaColor,
                Command = new TKCommand(() =>
                {
                    OnItemClick(ThermoIceMode.Precomfort);
                })
            };
            AbsoluteLayout.SetLayoutBounds(_precomfortMode, new Rectangle(0.38, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_precomfortMode, AbsoluteLayoutFlags.PositionProportional);

            _comfortMode = new TintedImage
            {
                TintColor = UIConstants.DarkTealAlphaColor,
                Margin = new Thickness(1, 0, 0, 0),
                Command = new TKCommand(() =>
                {
                    OnItemClick(ThermoIceMode.Comfort);
                })
            };
            AbsoluteLayout.SetLayoutBounds(_comfortMode, new Rectangle(0.62, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_comfortMode, AbsoluteLayoutFlags.PositionProportional);

            _manualMode = new TintedImage
            {
                TintColor = UIConstants.DarkTealAlphaColor,
                Command = new TKCommand(() =>
                {
                    OnItemClick(ThermoIceMode.Manual);
                })
            };
            AbsoluteLayout.SetLayoutBounds(_manualMode, new Rectangle(0.84, 0.645, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_manualMode, AbsoluteLayoutFlags.PositionProportional);

            _autoMode = new TintedImage
            {
                TintColor = UIConstants.DarkTealAlphaColor,
                Command = new TKCommand(() =>
                {
                    OnItemClick(ThermoIceMode.Auto);
                })
            };
            AbsoluteLayout.SetLayoutBounds(_autoMode, new Rectangle(1, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_autoMode, AbsoluteLayoutFlags.PositionProportional);

            // The line is input-transparent because it is added last and so lies above the icons;
            // without that it would catch taps meant for them.
            _lineImage = new TintedImage
            {
                Source = "mode_selector_line",
                TintColor = Color.Transparent,
                InputTransparent = true,
                Margin = new Thickness(_lineHorizontalPadding, _lineVerticalPadding, _lineHorizontalPadding - 1, 10)
            };
            AbsoluteLayout.SetLayoutBounds(_lineImage, new Rectangle(0.5, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_lineImage, AbsoluteLayoutFlags.PositionProportional);

            _mainAbsoluteLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Children added later draw above earlier ones, which puts the line over the label and
            // icons.
            _mainAbsoluteLayout.Children.Add(_modeLabel);
            _mainAbsoluteLayout.Children.Add(_offMode);
            _mainAbsoluteLayout.Children.Add(_economyMode);
            _mainAbsoluteLayout.Children.Add(_precomfortMode);
            _mainAbsoluteLayout.Children.Add(_comfortMode);
            _mainAbsoluteLayout.Children.Add(_manualMode);
            _mainAbsoluteLayout.Children.Add(_autoMode);
            _mainAbsoluteLayout.Children.Add(_lineImage);

            Content = _mainAbsoluteLayout;
        }

        /// <summary>
        /// LastSelectedMode is set before SelectedMode so it keeps the previous value; setting
        /// SelectedMode then triggers the redraw in OnPropertyChanged. For example, with Manual
        /// selected, tapping Comfort gives LastSelectedMode Manual and SelectedMode Comfort, and
        /// the command gets Comfort with the current thermostat.
        /// </summary>
        private void OnItemClick(ThermoIceMode thermoIceMode)
        {
            LastSelectedMode = SelectedMode;
            SelectedMode = thermoIceMode;

            var modeSelected =
                new ThermostatPageModel.ThermoIceSelectedModeParameters
                {
                    Thermostat = _thermostat,
                    ThermoIceMode = thermoIceMode
                };

            // The command runs only when it is set and CanExecute accepts these parameters.
            if (SelectedModeCommand != null &&
                SelectedModeCommand.CanExecute(modeSelected))
            {
                SelectedModeCommand.Execute(modeSelected);
            }
        }

        /// <summary>
        /// Builds the image name from the icon key, selection and style; with Comfort selected in
        /// the white style, the comfort icon gets "mode_selector_comfort_white_active" and economy
        /// gets "mode_selector_economy_white_inactive". The tint is cleared so the image shows its
        /// own colours.
        /// </summary>
        private void UpdateIcon(TintedImage image, string source, ThermoIceMode thermoIceMode)
        {
            image.TintColor = Color.Transparent;
            image.Source = SelectedMode.Equals(thermoIceMode) ? "mode_selector_" + source + (IsWhiteStyle ? "_white_active" : "_active") :
                "mode_selector_" + source + (IsWhiteStyle ? "_white_inactive" : "_inactive");
        }

        private void HideIcon()
        {
            _offMode.Source = "mode_selector_off_inactive";
            _economyMode.Source = "mode_selector_economy_inactive";
            _precomfortMode.Source = "mode_selector_precomfort_inactive";
            _comfortMode.Source = "mode_selector_comfort_inactive";
            _manualMode.Source = "mode_selector_manual_inactive";
            _autoMode.Source = "mode_selector_auto_inactive";
        }

        /// <summary>
        /// In the white style this tints the line and leaves the label text alone; otherwise it
        /// sets the label text. All six icons are then redrawn, the auto icon included.
        /// </summary>
        private void UpdateUIForSelectedMode()
        {
            if (IsWhiteStyle)
            {
                _lineImage.TintColor = IsWhiteStyle ? UIConstants.DarkTealColor : Color.Transparent;
            }
            else
            {
                _modeLabel.Text = EnumExtensions<ThermoIceMode>.GetDisplayValue(SelectedMode)?.ToUpper() ?? "";
            }

            UpdateIcon(_offMode, "off", ThermoIceMode.Off);
            UpdateIcon(_economyMode, "economy", ThermoIceMode.Economy);
            UpdateIcon(_precomfortMode, "precomfort", ThermoIceMode.Precomfort);
            UpdateIcon(_comfortMode, "comfort", ThermoIceMode.Comfort);
            UpdateIcon(_manualMode, "manual", ThermoIceMode.Manual);
            UpdateIcon(_autoMode, "auto", ThermoIceMode.Auto);
        }
    }
}
