/*
 * Renders one row of a thermostat settings list: a heat or cool icon, the setting's display name,
 * its temperature in the unit given to the constructor, and an edit image. The constructor builds
 * the whole view tree once through SetupUI. OnBindingContextChanged then fills the caption, icon
 * and value whenever a ThermostatSettingsPageModel.SettingsValue is bound. A tap anywhere on the
 * row runs CellTapCommand with the bound setting's type, so the page model owning the command
 * decides what happens next.
 */
using System;
using System.Windows.Input;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Models.Enum;
using JalnoVel.PageModels.ThermostatSettingsPageModels;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.Pages.Cells
{
    public class SettingCell : ViewCell
    {
        /// <summary>
        /// Bindable so a list's item template can bind one page-model command onto every cell; the
        /// tap handler reads it at tap time, so it may be set or replaced after construction.
        /// </summary>
        public static readonly BindableProperty CellTapCommandProperty = BindableProperty.Create(propertyName: nameof(CellTapCommand),
                                                                                                 returnType: typeof(ICommand),
                                                                                                 declaringType: typeof(SettingCell),
                                                                                                 defaultValue: default(ICommand),
                                                                                                 defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Defaults to an empty string; nothing in this class reads Value, because the displayed
        /// value text comes from the binding context instead.
        /// </summary>
        public static BindableProperty ValueProperty = BindableProperty.Create(propertyName: nameof(Value),
                                                                               returnType: typeof(string),
                                                                               declaringType: typeof(SettingCell),
                                                                               defaultValue: "",
                                                                               defaultBindingMode: BindingMode.TwoWay);

        private Image _leftImage;
        private Label _label;
        private Label _valueLabel;
        /// <summary>
        /// Target unit for the displayed temperature, fixed for the lifetime of the cell.
        /// </summary>
        private TemperatureUnitMeasure _temperatureUnitMeasure;

        /// <summary>
        /// Last bound setting; the tap handler reads its SettingType, and a binding context of any
        /// other type leaves it and the labels unchanged.
        /// </summary>
        private ThermostatSettingsPageModel.SettingsValue _settingsValue;

        public ICommand CellTapCommand
        {
            get
            {
                return (ICommand)GetValue(CellTapCommandProperty);
            }
            set
            {
                SetValue(CellTapCommandProperty, value);
            }
        }

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// Views are created here rather than on binding, so a binding context change only updates
        /// texts and the image source.
        /// </summary>
        public SettingCell(TemperatureUnitMeasure temperatureUnitMeasure)
        {
            _temperatureUnitMeasure = temperatureUnitMeasure;
            SetupUI();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext != null && BindingContext is ThermostatSettingsPageModel.SettingsValue model)
            {
                _settingsValue = model;

                // The caption is the enum's display value followed by a colon.
                _label.Text = $"{EnumExtensions<SettingType>.GetDisplayValue(model.SettingType)}:";
                // The icon depends only on the enum member's name: any name containing "cool" in
                // any letter case gets the cool icon, and every other setting gets the heat icon.
                _leftImage.Source = model.SettingType.ToString().ToLower().Contains("cool") ? UIConstants.CoolModeIcon : UIConstants.HeatModeIcon;
                // The stored value is passed with Celsius as the source unit and the cell's unit
                // as the target, formatted with the pattern "0.0".
                _valueLabel.Text = Helpers.UnitConversionHelper.TemperatureInUnitToStringWithFormatAndUnit(model.Value, TemperatureUnitMeasure.Celsius, _temperatureUnitMeasure, "0.0");
            }
        }

        private void SetupUI()
        {
            //Initialize labels
            _label = new Label {
                Style = UIConstants.Regular14TextStyle,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start
            };

            _valueLabel = new Label {
                Style = UIConstants.Bold14TextStyle,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // Caption and value sit side by side, separated by Padding8, in the part of the row
            // that stretches.
            StackLayout labelStack = new StackLayout() {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = UIConstants.Padding8,
                Children = {
                    _label,
                    _valueLabel
                }
            };

            // LEFT-IMAGE
            _leftImage = new Image() {
                HeightRequest = UIConstants.DefaultImageSize,
                WidthRequest = UIConstants.DefaultImageSize,
            };
            ContentView leftImageContainer = new ContentView {
                HorizontalOptions = LayoutOptions.Start,
                Content = _leftImage
            };
            Image arrowImage = new Image {
                HeightRequest = UIConstants.DefaultImageSize,
                WidthRequest = UIConstants.DefaultImageSize,
                Source = "edit",
            };
            ContentView arrowImageContainer = new ContentView {
                HorizontalOptions = LayoutOptions.End,
                Content = arrowImage
            };

            // Icon, labels and edit image run left to right; only labelStack expands, which pushes
            // the edit image to the row's end.
            var mainLayout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Spacing = UIConstants.Padding16,
                Padding = new Thickness(UIConstants.Padding16, 0),
                Children = {
                    leftImageContainer,
                    labelStack,
                    arrowImageContainer
                }
            };

            // A line one unit high in 40% white, inset by Padding5 on each side, drawn below the
            // row content.
            var innerSeparatorContainer = new ContentView {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(UIConstants.Padding5, 0),
                Content = new BoxView {
                    BackgroundColor = Color.White.MultiplyAlpha(0.4), HeightRequest = 1
                }
            };

            // The star row takes all height left after the auto-sized separator row, so the
            // content fills the fixed cell height.
            var mainCell = new Grid {
                RowSpacing = 0,
                HeightRequest = UIConstants.DefaultItemListCellHeight,
                BackgroundColor = Color.Transparent,
                RowDefinitions =
                {
                    new RowDefinition() {Height = new GridLength(1, GridUnitType.Star)},
                    new RowDefinition() {Height = new GridLength(1, GridUnitType.Auto)},
                },
                Children =
                {
                    {mainLayout,0,0},
                    {innerSeparatorContainer,0,1},
                },
            };

            // Attaching the recognizer to the grid makes the whole row tappable, not just the edit
            // image.
            var cellTapGestureRecognizer = new TapGestureRecognizer();
            cellTapGestureRecognizer.Tapped += (sender, e) => {
                // The command is queried with no parameter and then run with the bound setting's
                // type, so the page model learns which setting was tapped.
                if (CellTapCommand != null && CellTapCommand.CanExecute(null))
                {
                    CellTapCommand.Execute(_settingsValue.SettingType);
                }
            };

            mainCell.GestureRecognizers.Add(cellTapGestureRecognizer);

            View = mainCell;
        }
    }
}
