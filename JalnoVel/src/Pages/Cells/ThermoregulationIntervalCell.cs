/*
 * Renders one interval of a thermoregulation profile as a list row: on the left either an HVAC
 * mode image or the target temperature, then begin and end times and an edit icon. SetupUI builds
 * the views once in the constructor, and OnBindingContextChanged fills them from a bound
 * ThermoregulationProfileInterval, choosing which left-hand view is visible. Tapping the edit icon
 * passes the bound interval to EditIntervalCommand, which the page model supplies through binding.
 * Stored temperatures are passed to conversion as Celsius and shown in the unit given to the
 * constructor.
 */
using System;
using System.Windows.Input;
using FreshMvvm;
using JalnoVel.Helpers;
using JalnoVel.Libraries;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.Pages.Cells
{
    public class ThermoregulationIntervalCell : ViewCell
    {
        /// <summary>
        /// Bindable so the list's item template can bind the page model's edit command; it is read
        /// only when the edit icon is tapped.
        /// </summary>
        public static readonly BindableProperty EditIntervalCommandProperty = BindableProperty.Create(propertyName: nameof(EditIntervalCommand),
                                                                                                      returnType: typeof(ICommand),
                                                                                                      declaringType: typeof(ThermoregulationIntervalCell),
                                                                                                      defaultValue: default(ICommand),
                                                                                                      defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// _modeImage and _temperatureValue share grid cell (0,0); binding toggles their IsVisible
        /// so just one of them shows.
        /// </summary>
        private Image _modeImage { get; set; }
        private Label _temperatureValue { get; set; }
        private Label _beginTimeValue { get; set; }
        private Label _endTimeValue { get; set; }

        public ICommand EditIntervalCommand
        {
            get
            {
                return (ICommand)GetValue(EditIntervalCommandProperty);
            }
            set
            {
                SetValue(EditIntervalCommandProperty, value);
            }
        }

        /// <summary>
        /// Last bound interval, handed to the edit command; a binding context of another type
        /// leaves it and the displayed values unchanged.
        /// </summary>
        private ThermoregulationProfileInterval _thermoregulationProfileInterval;
        private TemperatureUnitMeasure _temperatureUnitMeasure;

        /// <summary>
        /// The unit is kept for conversions at binding time; layout does not depend on it.
        /// </summary>
        public ThermoregulationIntervalCell(TemperatureUnitMeasure temperatureUnitMeasure)
        {
            _temperatureUnitMeasure = temperatureUnitMeasure;
            SetupUI();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext != null && BindingContext is ThermoregulationProfileInterval model)
            {
                _thermoregulationProfileInterval = model;

                // With an active HVAC mode the row shows that mode's image instead of a
                // temperature.
                if (model.HasActiveHVAC())
                {
                    _modeImage.IsVisible = true;
                    _temperatureValue.IsVisible = false;
                    _modeImage.Source = model.ThermoIceMode.GetModeImageSource();
                }
                else
                {
                    _temperatureValue.IsVisible = true;
                    _modeImage.IsVisible = false;
                    // A null temperature shows "--"; otherwise the value is converted from Celsius
                    // to the cell's unit and suffixed with a degree sign, with no format pattern
                    // passed, unlike SettingCell.
                    _temperatureValue.Text = model.Temperature != null?
                                              $"{UnitConversionHelper.Convert((model.Temperature ?? UIConstants.MinTemperatureCelsius), TemperatureUnitMeasure.Celsius, _temperatureUnitMeasure)}°":
                                              "--";
                }

                // "HH" gives 24-hour time, so a begin time of 19:05 shows as 19:05, not 07:05.
                _beginTimeValue.Text = model.BeginTime.ToString("HH:mm");
                // An end time at 23:59 (any seconds) is shown as 24:00, so an interval running to
                // the end of the day reads as ending at midnight; 23:58 still shows as 23:58.
                if (model.EndTime.Hour == 23 && model.EndTime.Minute == 59)
                {
                    _endTimeValue.Text = "24:00";
                }
                else
                {
                    _endTimeValue.Text = model.EndTime.ToString("HH:mm");
                }
            }
        }

        /// <summary>
        /// Both left-hand views start hidden, so an unbound cell shows neither until
        /// OnBindingContextChanged picks one.
        /// </summary>
        private void SetupUI()
        {
            // LEFT PART
            _modeImage = new Image() {
                Source = "economy_mode",
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false
            };
            _temperatureValue = new Label {
                Style = UIConstants.Regular25TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false
            };
            var beginTimeLabel = new Label {
                Style = UIConstants.Light14TextStyle,
                Text = AppLocalizations.thermostat_settings_page_begin_time,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
            };
            var endTimeLabel = new Label {
                Style = UIConstants.Light14TextStyle,
                Text = AppLocalizations.thermostat_settings_page_end_time,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
            };
            // Time values align to the bottom end of their cells like the captions, with a
            // one-unit negative bottom margin.
            _beginTimeValue = new Label {
                Style = UIConstants.Regular16TextStyle,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 0, -1)
            };
            _endTimeValue = new Label {
                Style = UIConstants.Regular16TextStyle,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 0, -1)
            };

            // Two-by-two table: captions in an auto-width column and times in a fixed 50-wide
            // column, so begin and end values line up whatever their text.
            var infoGrid = new Grid {
                RowSpacing = UIConstants.Padding2,
                ColumnSpacing = UIConstants.Padding20,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                RowDefinitions =
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition {Width = 50}
                },
                Children =
                {
                    {beginTimeLabel, 0, 0},
                    {_beginTimeValue, 1, 0},
                    {endTimeLabel, 0, 1},
                    {_endTimeValue, 1, 1},
                },
                Padding = new Thickness(UIConstants.Padding16, 0)
            };

            var editIcon = new Image {
                Source = "edit"
            };
            // The edit command is wired to this container only; no gesture is attached to
            // mainCell, so tapping elsewhere in the row does nothing.
            var editIconContainer = new ExtendedContentView {
                Padding = new Thickness(UIConstants.Padding24, 0),
                HorizontalOptions = LayoutOptions.End,
                Command = new TKCommand(() => {
                    // The interval is read when the icon is tapped, so the command always gets the
                    // most recently bound interval.
                    if (EditIntervalCommand != null && EditIntervalCommand.CanExecute(_thermoregulationProfileInterval))
                    {
                        EditIntervalCommand.Execute(_thermoregulationProfileInterval);
                    }
                }),
                Content = editIcon
            };

            // A vertical divider one unit wide in 50% white, inset by Padding10 at top and bottom,
            // between the left and right parts.
            var midSeparatorBoxView = new BoxView {
                WidthRequest = 1,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White.MultiplyAlpha(0.5),
                Margin = new Thickness(0, UIConstants.Padding10)
            };

            var mainLayout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children = {
                    infoGrid,
                    editIconContainer
                }
            };
            var innerSeparatorContainer = new ContentView {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(UIConstants.Padding5, 0),
                Content = new BoxView {
                    BackgroundColor = Color.White.MultiplyAlpha(0.4), HeightRequest = 1
                }
            };

            // Star columns split the width left after the auto divider 1:3; for example, 400 units
            // minus a 1-unit divider gives 99.75 to the left part and 299.25 to the right.
            var mainCell = new Grid {
                ColumnSpacing = 0,
                RowSpacing = 0,
                HeightRequest = UIConstants.DefaultItemListCellHeight,
                BackgroundColor = Color.Transparent,
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(0.25, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                    new ColumnDefinition {Width = new GridLength(0.75, GridUnitType.Star)},
                },
                RowDefinitions =
                {
                    new RowDefinition() {Height = new GridLength(1, GridUnitType.Star)},
                    new RowDefinition() {Height = new GridLength(1, GridUnitType.Auto)},
                },
                Children =
                {
                    {_modeImage, 0, 0},
                    {_temperatureValue, 0, 0},
                    {midSeparatorBoxView, 1, 0},
                    {mainLayout, 2, 0},
                    {innerSeparatorContainer, 0, 1}
                },
            };

            // Without this span the separator would cover only the left column instead of the full
            // row width.
            Grid.SetColumnSpan(innerSeparatorContainer, 3);

            View = mainCell;
        }
    }
}
