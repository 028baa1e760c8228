/*
 * Draws a one-day bar in which each thermoregulation interval becomes a colored segment, with hour
 * labels 0 to 24 beneath it. A segment's width is its share of 1440 minutes and its opacity comes
 * from its temperature or HVAC mode. Bindable property changes go through OnPropertyChanged, which
 * updates the bar color, the alpha direction or the cached unit and then forces a redraw.
 * OnSizeAllocated draws only while the bar is still empty. Drawing needs the bar's laid-out width,
 * so a call made before layout does nothing and the first size allocation fills the bar in.
 */
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;
using Evdelia.Renderers;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using JalnoVel.Helpers;
using CarouselView.FormsPlugin.Abstractions;

namespace JalnoVel.CustomViews
{
    public class DayThermoregulationProfileBar : ContentView
    {
        public IEnumerable ThermoregulationProfileIntervals {
            get { return (IEnumerable) GetValue(ThermoregulationProfileIntervalsProperty); }
            set { SetValue(ThermoregulationProfileIntervalsProperty, value); }
        }

        public ThermoregulationProfileSeason ThermoregulationProfileSeason {
            get { return (ThermoregulationProfileSeason) GetValue(ThermoregulationProfileSeasonProperty); }
            set { SetValue(ThermoregulationProfileSeasonProperty, value); }
        }

        public TemperatureUnitMeasure TemperatureUnitMeasure {
            get { return (TemperatureUnitMeasure) GetValue(TemperatureUnitMeasureProperty); }
            set { SetValue(TemperatureUnitMeasureProperty, value); }
        }

        private StackLayout _coloredBarStackLayout;
        private ExtendedContentView _defaultBar;
        /// <summary>
        /// Unit used for the label text. It is copied from TemperatureUnitMeasure only when that
        /// property changes, so until then it holds the enum's default value rather than the
        /// bindable default of Celsius.
        /// </summary>
        private TemperatureUnitMeasure _temperatureUnitMeasure;
        /// <summary>
        /// Set from the season in OnPropertyChanged. Assigning these public fields directly only
        /// shows at the next redraw.
        /// </summary>
        public Color BarColor = UIConstants.CoolColor;
        public bool InvertAlphaFactor = true;

        public static readonly BindableProperty ThermoregulationProfileIntervalsProperty = BindableProperty.Create(
            nameof(ThermoregulationProfileIntervals),
            typeof(IEnumerable),
            typeof(DayThermoregulationProfileBar),
            null,
            BindingMode.OneWay);

        public static readonly BindableProperty ThermoregulationProfileSeasonProperty = BindableProperty.Create(
            nameof(ThermoregulationProfileSeason),
            typeof(ThermoregulationProfileSeason),
            typeof(DayThermoregulationProfileBar),
            ThermoregulationProfileSeason.ThermoregulationProfileSummer,
            BindingMode.OneWay);

        public static readonly BindableProperty TemperatureUnitMeasureProperty = BindableProperty.Create(
            nameof(TemperatureUnitMeasure),
            typeof(TemperatureUnitMeasure),
            typeof(DayThermoregulationProfileBar),
            TemperatureUnitMeasure.Celsius,
            BindingMode.OneWay);

        public DayThermoregulationProfileBar()
        {
            SetupUI();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            DrawIntervals();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // A new interval list replaces every segment, even though segments already exist.
            if (null != propertyName && ThermoregulationProfileIntervalsProperty.PropertyName.Equals(propertyName)) {
                DrawIntervals(true);
            }

            if (null != propertyName && TemperatureUnitMeasureProperty.PropertyName.Equals(propertyName)) {
                _temperatureUnitMeasure = TemperatureUnitMeasure;
                DrawIntervals(true);
            }

            if (null != propertyName && ThermoregulationProfileSeasonProperty.PropertyName.Equals(propertyName)) {
                // Winter uses the heat color with alpha rising with temperature. Summer uses the
                // cool color with alpha inverted, so colder intervals look stronger. Any other
                // season keeps the previous color and direction but still redraws.
                switch (ThermoregulationProfileSeason) {
                    case ThermoregulationProfileSeason.ThermoregulationProfileWinter:
                        BarColor = UIConstants.HeatColor;
                        InvertAlphaFactor = false;
                        break;
                    case ThermoregulationProfileSeason.ThermoregulationProfileSummer:
                        BarColor = UIConstants.CoolColor;
                        InvertAlphaFactor = true;
                        break;
                    default:
                        break;
                }

                DrawIntervals(true);
            }
        }

        private void SetupUI() 
        {
            // Horizontal row that holds one segment per interval. Its spacing of 1 is the gap that
            // AddInterval subtracts from every segment but the last.
            _coloredBarStackLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 1
            };

            // Clipped rounded container whose laid-out Width is the scale for all segment widths.
            // Its dark teal background shows wherever segments don't cover.
            _defaultBar = new ExtendedContentView {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = UIConstants.DayThermoregulationHeight,
                BorderWidth = 1,
                BorderColor = UIConstants.DarkTealColor,
                CornerRadius = UIConstants.DayThermoregulationCornerRadius,
                BackgroundColor = UIConstants.DarkTealColor,
                IsClippedToBounds = true,
                Content = _coloredBarStackLayout
            };

            var timeLabels = new AbsoluteLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var hour0Label = CreateHourLabel("0", LayoutOptions.Start);
            AbsoluteLayout.SetLayoutBounds(hour0Label, new Rectangle(0, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(hour0Label, AbsoluteLayoutFlags.PositionProportional);
            timeLabels.Children.Add(hour0Label);

            var hour6Label = CreateHourLabel("6", LayoutOptions.Center);
            // With PositionProportional, an X of 0 pins a label's left edge and 1 pins its right
            // edge, so the 0 and 24 labels stay inside the bounds while the middle ones sit near
            // the quarter marks.
            AbsoluteLayout.SetLayoutBounds(hour6Label, new Rectangle(.245, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(hour6Label, AbsoluteLayoutFlags.PositionProportional);
            timeLabels.Children.Add(hour6Label);

            var hour12Label = CreateHourLabel("12", LayoutOptions.Center);
            AbsoluteLayout.SetLayoutBounds(hour12Label, new Rectangle(.5, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(hour12Label, AbsoluteLayoutFlags.PositionProportional);
            timeLabels.Children.Add(hour12Label);

            var hour18Label = CreateHourLabel("18", LayoutOptions.Center);
            AbsoluteLayout.SetLayoutBounds(hour18Label, new Rectangle(.755, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(hour18Label, AbsoluteLayoutFlags.PositionProportional);
            timeLabels.Children.Add(hour18Label);

            var hour24Label = CreateHourLabel("24", LayoutOptions.End);
            AbsoluteLayout.SetLayoutBounds(hour24Label, new Rectangle(1, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(hour24Label, AbsoluteLayoutFlags.PositionProportional);
            timeLabels.Children.Add(hour24Label);

            var dayThermoregulationLayout = new StackLayout {
                Orientation = StackOrientation.Vertical,
                Spacing = UIConstants.Padding4,
                BackgroundColor = System.Drawing.Color.Transparent
            };

            dayThermoregulationLayout.Children.Add(_defaultBar);
            dayThermoregulationLayout.Children.Add(timeLabels);

            Content = dayThermoregulationLayout;
        }

        private Label CreateHourLabel(string hour, LayoutOptions layoutOptions)
        {
            return new Label {
                Style = UIConstants.Regular10TextStyle,
                Text = hour,
                HorizontalOptions = layoutOptions
            };
        }

        private void DrawIntervals(bool forceUpdate = false)
        {
            // Redraws when forced or when the bar is still empty, but only once the bar has a
            // width. A forced call before layout is skipped, and the later OnSizeAllocated finds
            // no children and draws.
            if ((forceUpdate || _coloredBarStackLayout.Children.Count == 0) && _defaultBar.Width > 0) {
                _coloredBarStackLayout.Children.Clear();
                // Rebuilds the segments in list order. A null list leaves the bar empty.
                ThermoregulationProfileIntervals?.GetList().ForEach(AddInterval);
                BackgroundColor = System.Drawing.Color.Transparent;
            }
        }

        private void AddInterval(object item)
        {
            if (item is ThermoregulationProfileInterval thermoregulationInterval) {
                View thermoregulationElement;
                float alpha;

                // With active HVAC the segment shows the mode's image and takes its alpha from the
                // mode, not from the temperature.
                if (thermoregulationInterval.HasActiveHVAC()) {
                    alpha = thermoregulationInterval.ThermoIceMode.MockGetAlpha();
                    thermoregulationElement = new Image {
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Source = thermoregulationInterval.ThermoIceMode.GetModeImageSource()
                    };
                }
                else {
                    // Label text is converted from Celsius to the cached unit. A missing
                    // temperature falls back to MinTemperatureCelsius.
                    var temperature =
                        (float) UnitConversionHelper.Convert(thermoregulationInterval.Temperature ?? (decimal) UIConstants.MinTemperatureCelsius,
                            TemperatureUnitMeasure.Celsius, _temperatureUnitMeasure);

                    // Opacity uses the raw Celsius value, so the shade does not change with the
                    // display unit.
                    alpha = GetAlphaFromTemperature((float) thermoregulationInterval.Temperature);
                    thermoregulationElement = new Label {
                        Style = UIConstants.SemiBold12TextStyle,
                        Text = temperature + "°",
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };
                }

                TimeSpan duration = thermoregulationInterval.EndTime - thermoregulationInterval.BeginTime;
                float minutesDuration = (float) duration.TotalMinutes;
                // Share of the 1440-minute day. On a bar 300 wide, a 06:00–12:00 interval of 360
                // minutes gets 75.
                double width = _defaultBar.Width * minutesDuration / 1440;

                // Compared with the list's final item. The result is null only when the list is
                // null.
                bool? lastInterval = ThermoregulationProfileIntervals?.GetList().Last().Equals(thermoregulationInterval);

                // Every segment but the last is 1 narrower to make room for the row's spacing.
                // Segments 40 wide or less drop their label or image.
                _coloredBarStackLayout.Children.Add(new ContentView {
                    BackgroundColor = BarColor.MultiplyAlpha(alpha),
                    HeightRequest = UIConstants.DayThermoregulationHeight,
                    WidthRequest = lastInterval.GetValueOrDefault(false) ? width : width - 1,
                    Content = width > 40 ? thermoregulationElement : null
                });
            }
        }

        /// <summary>
        /// Maps a Celsius temperature to a 0–100 strength in pieces: 0 below 10, a linear rise to
        /// 50 at 17.5, about 76.7 just below 22.5, 85 at 22.5 rising toward 100 at 30, and 100
        /// above that. Example: 20 gives 20 × 5.3333335 − 43.333332 ≈ 63.3, which becomes 0.633, or
        /// 0.367 when inverted.
        /// </summary>
        private float GetAlphaFromTemperature(float temperature)
        {
            float alpha;

            if (temperature < 10)
                alpha = 0;
            else if (temperature < 17.5)
                alpha = temperature * 6.6666665f - 66.666664f;
            else if (temperature < 22.5)
                alpha = temperature * 5.3333335f - 43.333332f;
            else if (temperature < 30)
                alpha = temperature * 2f + 40f;
            else
                alpha = 100;

            // Inverted, 10 and below is fully opaque and 30 and above is fully transparent.
            if (InvertAlphaFactor)
                return 1 - (Math.Abs(alpha) / 100);
            else
               return Math.Abs(alpha) / 100;
        }
    }
}
