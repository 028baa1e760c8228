/*
 * Page model behind a thermostat analytics chart: it holds the temperature, humidity and ignition
 * series and the axis settings that the view binds to. Setting DateTimeSelected or
 * TelemetryAggregationSelectedItem starts GetTelemetryData in the background. That method snaps
 * the date to the start of the chosen period, skips a request that repeats the last one, loads the
 * three series in parallel through RestServices and hands them to UpdateData. UpdateData derives
 * the vertical axis ranges and picks the horizontal formatter and step for the aggregation.
 * ViewIsAppearing sets DateTimeSelected, which triggers the first fetch, and every fetch queries
 * the thermostat stored by Init.
 */
using JalnoVel.CustomViews;
using JalnoVel.Helpers;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Libraries;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using JalnoVel.Services;
using static JalnoVel.Services.RestService.RestServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telerik.XamarinForms.Chart;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalnoVel.PageModels
{
    public class AnalyticsPageModel : BasePageModel
    {
        /// <summary>
        /// Set by Init and passed to every REST telemetry query; it stays null if the init data is
        /// not a Thermostat.
        /// </summary>
        private Thermostat _thermostat;

        private ObservableCollection<TelemetryValue> _temperatureData;
        private ObservableCollection<TelemetryValue> _humidityData;
        /// <summary>
        /// Backing field for IgnitionData.
        /// </summary>
        private ObservableCollection<TelemetryValue> _ignitionDat;

        private LabelFormatterBase<DateTime> _horizontalAxisFormatter;
        private double _horizontalAxisMajorStep;
        private TimeInterval _horizontalAxisMajorStepUnit;
        private TelemetryAggregationType _horizontalAxisTelemetryAggregationType;
        /// <summary>
        /// UpdateData replaces this with a new axis instance each time rather than changing the
        /// existing one, so bindings see a property change.
        /// </summary>
        private NumericalAxis _verticalAxis;

        private bool _temperatureDataButtonIsSelected;
        private bool _humidityDataButtonIsSelected;
        private bool _ignitionsDataButtonIsSelected;

        private bool _humidityMiddleVerticalAxisIsVisible;
        /// <summary>
        /// Humidity axis bounds computed in UpdateData; the middle value is the midpoint between
        /// min and max.
        /// </summary>
        private float _humidityVerticalAxisMaxValue;
        private float _humidityVerticalAxisMiddleValue;
        private float _humidityVerticalAxisMinValue;

        /// <summary>
        /// Aggregation used for fetching; it holds the enum's default value until the view assigns
        /// one.
        /// </summary>
        private TelemetryAggregationType _telemetryAggregationSelectedItem;
        private DateTime _dateTimeSelected;

        private ICommand _closeButtonCommand;

        public ObservableCollection<TelemetryValue> TemperatureData
        {
            get { return _temperatureData; }
            set
            {
                _temperatureData = value;

                RaisePropertyChanged(nameof(TemperatureData));
            }
        }

        public ObservableCollection<TelemetryValue> HumidityData
        {
            get { return _humidityData; }
            set
            {
                _humidityData = value;

                RaisePropertyChanged(nameof(HumidityData));
            }
        }

        public ObservableCollection<TelemetryValue> IgnitionData
        {
            get { return _ignitionDat; }
            set
            {
                _ignitionDat = value;

                RaisePropertyChanged(nameof(IgnitionData));
            }
        }

        public LabelFormatterBase<DateTime> HorizontalAxisFormatter
        {
            get { return _horizontalAxisFormatter; }
            set
            {
                _horizontalAxisFormatter = value;

                RaisePropertyChanged(nameof(HorizontalAxisFormatter));
            }
        }

        public double HorizontalAxisMajorStep
        {
            get { return _horizontalAxisMajorStep; }
            set
            {
                _horizontalAxisMajorStep = value;

                RaisePropertyChanged(nameof(HorizontalAxisMajorStep));
            }
        }

        public TimeInterval HorizontalAxisMajorStepUnit
        {
            get { return _horizontalAxisMajorStepUnit; }
            set
            {
                _horizontalAxisMajorStepUnit = value;

                RaisePropertyChanged(nameof(HorizontalAxisMajorStepUnit));
            }
        }

        public TelemetryAggregationType HorizontalAxisTelemetryAggregationType
        {
            get { return _horizontalAxisTelemetryAggregationType; }
            set
            {
                _horizontalAxisTelemetryAggregationType = value;

                RaisePropertyChanged(nameof(HorizontalAxisTelemetryAggregationType));
            }
        }

        public NumericalAxis VerticalAxis
        {
            get { return _verticalAxis; }
            set
            {
                _verticalAxis = value;

                RaisePropertyChanged(nameof(VerticalAxis));
            }
        }

        public bool TemperatureDataButtonIsSelected
        {
            get { return _temperatureDataButtonIsSelected; }
            set
            {
                _temperatureDataButtonIsSelected = value;

                RaisePropertyChanged(nameof(TemperatureDataButtonIsSelected));
            }
        }

        public bool HumidityDataButtonIsSelected
        {
            get { return _humidityDataButtonIsSelected; }
            set
            {
                _humidityDataButtonIsSelected = value;

                RaisePropertyChanged(nameof(HumidityDataButtonIsSelected));
            }
        }

        public bool IgnitionsDataButtonIsSelected
        {
            get { return _ignitionsDataButtonIsSelected; }
            set
            {
                _ignitionsDataButtonIsSelected = value;

                RaisePropertyChanged(nameof(IgnitionsDataButtonIsSelected));
            }
        }

        public bool HumidityMiddleVerticalAxisIsVisible
        {
            get { return _humidityMiddleVerticalAxisIsVisible; }
            set
            {
                _humidityMiddleVerticalAxisIsVisible = value;

                RaisePropertyChanged(nameof(HumidityMiddleVerticalAxisIsVisible));
            }
        }

        public float HumidityVerticalAxisMaxValue
        {
            get { return _humidityVerticalAxisMaxValue; }
            set
            {
                _humidityVerticalAxisMaxValue = value;

                RaisePropertyChanged(nameof(HumidityVerticalAxisMaxValue));
            }
        }

        public float HumidityVerticalAxisMiddleValue
        {
            get { return _humidityVerticalAxisMiddleValue; }
            set
            {
                _humidityVerticalAxisMiddleValue = value;

                RaisePropertyChanged(nameof(HumidityVerticalAxisMiddleValue));
            }
        }

        public float HumidityVerticalAxisMinValue
        {
            get { return _humidityVerticalAxisMinValue; }
            set
            {
                _humidityVerticalAxisMinValue = value;

                RaisePropertyChanged(nameof(HumidityVerticalAxisMinValue));
            }
        }

        public TelemetryAggregationType TelemetryAggregationSelectedItem
        {
            get { return _telemetryAggregationSelectedItem; }
            set
            {
                _telemetryAggregationSelectedItem = value;
                // Fire-and-forget: the setter returns at once and the fetch runs on the thread
                // pool. The field is assigned first, so GetTelemetryData reads the new value.
                Task.Run(async () =>
                {
                    await GetTelemetryData();
                });


                RaisePropertyChanged(nameof(TelemetryAggregationSelectedItem));
            }
        }

        public DateTime DateTimeSelected
        {
            get { return _dateTimeSelected; }
            set
            {
                _dateTimeSelected = value;
                // ViewIsAppearing assigns this on every appearance. A fetch for an unchanged date
                // and aggregation is then dropped by the LastDateTime check in GetTelemetryData.
                Task.Run(async () =>
                {
                    await GetTelemetryData();
                });

                RaisePropertyChanged(nameof(DateTimeSelected));
            }
        }

        public ICommand CloseButtonCommand
        {
            get { return _closeButtonCommand; }
            set
            {
                _closeButtonCommand = value;

                RaisePropertyChanged(nameof(CloseButtonCommand));
            }
        }

        /// <summary>
        /// Language read from CacheService on each appearance and passed to the weekly and yearly
        /// label formatters.
        /// </summary>
        private Language _language;

        public Language Language
        {
            get { return _language; }
            set
            {
                _language = value;

                RaisePropertyChanged(nameof(Language));
            }
        }

        /// <summary>
        /// Parameters of the last fetch that was started. Both are null at first, and a lifted
        /// comparison with null is false, so the first request is never skipped.
        /// </summary>
        TelemetryAggregationType? LastTelemetryAggregationType = null;
        DateTime? LastDateTime = null;

        public AnalyticsPageModel(IContainer container)
            : base(container)
        {
            // All three series toggles start selected.
            TemperatureDataButtonIsSelected = true;
            HumidityDataButtonIsSelected = true;
            IgnitionsDataButtonIsSelected = true;

            // Fills the chart with 24 null-valued hourly points for today, so axes are drawn
            // before any data arrives.
            UpdateData(EmptyData(), EmptyData(), EmptyData(), TelemetryAggregationType.Day);

            // Closes the page by popping this page model.
            CloseButtonCommand = new TKCommand(async () =>
            {
                await CoreMethods.PopPageModel(true, true);
            });
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // Any init data that is not a Thermostat is ignored.
            if (initData is Thermostat t)
            {
                _thermostat = t;
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            // Refreshed before DateTimeSelected is set, so the fetch it triggers and the
            // formatters built in UpdateData use the current language.
            Language = CacheService.Language;

            // DateTime.Today has a zero time part, so Day aggregation requests start at midnight.
            DateTimeSelected = DateTime.Today;
        }

        private async Task GetTelemetryData()
        {
            DateTime date = DateTimeSelected;
            // Moves the date to the start of its period. For example, a Wednesday in Weekly mode
            // becomes the preceding first day of the week for the culture, and in Year mode
            // becomes 1 January. Day leaves the date unchanged.
            switch (TelemetryAggregationSelectedItem)
            {
                case TelemetryAggregationType.Weekly:
                    // The first day of the week comes from the culture of the cached language.
                    // GetDateTimeList uses Monday instead.
                    date = date.GetFirstDayOfWeek(LanguageUtils.GetCultureInfoFromLanguage(CacheService.Language).DateTimeFormat.FirstDayOfWeek);
                    break;
                case TelemetryAggregationType.Month:
                    date = date.GetFirstDayOfMonth();
                    break;
                case TelemetryAggregationType.Year:
                    date = date.GetFirstDayOfYear();
                    break;
            }

            // SpecifyKind changes only the Kind flag, not the ticks. DateTime equality ignores
            // Kind, so the check below compares ticks only.
            date = DateTime.SpecifyKind(date, DateTimeKind.Local);

            // Drops duplicate requests. For example, picking another day in the same week in
            // Weekly mode yields the same snapped date, so no fetch is made.
            if (TelemetryAggregationSelectedItem == LastTelemetryAggregationType && date == LastDateTime)
            {
                return;
            }

            // On Android the chart is reset to the empty daily placeholder before loading.
            if (Device.RuntimePlatform.Equals("Android"))
            {
                UpdateData(EmptyData(), EmptyData(), EmptyData(), TelemetryAggregationType.Day);
            }

            // The catch below swallows errors, so Dismiss runs after both success and failure.
            await Hud.Instance.ShowProgress();

            // Recorded before the requests run, so a failed fetch is not retried for the same
            // selection until the date or the aggregation changes.
            LastTelemetryAggregationType = TelemetryAggregationSelectedItem;
            LastDateTime = date;

            try
            {
                // The three requests run concurrently. Each helper handles its own REST errors and
                // returns an empty collection, so one failed series does not stop the others.
                var tasks = new[] {
                    Task.Run(async () => await GetTemperatureData(TelemetryAggregationSelectedItem, date)),
                    Task.Run(async () => await GetHumidityData(TelemetryAggregationSelectedItem, date)),
                    Task.Run(async () =>await GetIgnitionData(TelemetryAggregationSelectedItem, date)),
                };

                await Task.WhenAll(tasks);

                // Result does not block here because WhenAll has already completed all three
                // tasks.
                UpdateData(tasks[0].Result, tasks[1].Result, tasks[2].Result, TelemetryAggregationSelectedItem);
            }
            catch (Exception ex)
            {
                // Any other exception, including one thrown by UpdateData, is only logged, and the
                // previous data stays on screen.
                TKLog.Log($"Errore durante il recupero e la visualizzazione dei dati: {ex.Message}");
            }

            await Hud.Instance.Dismiss();
        }

        /// <summary>
        /// Publishes the three series and then recomputes the axes from them. The series must be
        /// set first because the ranges are read back through the properties.
        /// </summary>
        private void UpdateData(ObservableCollection<TelemetryValue> temperatures, ObservableCollection<TelemetryValue> humidities, ObservableCollection<TelemetryValue> ignitions, TelemetryAggregationType aggregationType)
        {
            TemperatureData = temperatures;
            HumidityData = humidities;
            IgnitionData = ignitions;

            // Temperature range example: values 18.2 and 22.6 give min 18.2 and max 22.6.
            // middleValue is half the span, 2.2, and is used as MajorStep, giving ticks at 18.2,
            // 20.4 and 22.6.
            float minValue = GetTelemetryDataMin(TemperatureData);
            float middleValue;
            float maxValue = GetTelemetryDataMax(TemperatureData, minValue);
            // Widens a range that rounds to one value. For example, 20.2 and 20.4 become 19.2 and
            // 21.4, with a step of 1.1.
            if (Math.Round(maxValue).Equals(Math.Round(minValue)))
            {
                minValue--;
                maxValue++;
            }
            middleValue = (maxValue - minValue) / 2;

            HumidityVerticalAxisMinValue = GetTelemetryDataMin(HumidityData);
            HumidityVerticalAxisMaxValue = GetTelemetryDataMax(HumidityData, HumidityVerticalAxisMinValue);
            if (HumidityVerticalAxisMinValue.Equals(0.0f) && HumidityVerticalAxisMaxValue.Equals(0.0f))
            {
                HumidityVerticalAxisMaxValue = 0;
                HumidityVerticalAxisMiddleValue = 50;
            }
            else
            {
                // Midpoint of the humidity range, for example min 40 and max 60 give 50.
                HumidityVerticalAxisMiddleValue = (HumidityVerticalAxisMaxValue - HumidityVerticalAxisMinValue) / 2 + HumidityVerticalAxisMinValue;
            }

            // Labels show at most one decimal and a degree sign. The axis line is transparent and
            // major ticks are hidden.
            var axisTemp = new NumericalAxis()
            {
                LabelTextColor = UIConstants.HeatColor,
                LabelFormat = "#.#°",
                LineColor = Color.Transparent,
                MajorTickThickness = 0,
                Maximum = maxValue,
                Minimum = minValue,
                MajorStep = middleValue
            };

            VerticalAxis = axisTemp;

            // Ticks per aggregation: Day gets a tick every hour, Weekly every 6 hours, Month every
            // day and Year every month. Each formatter then blanks the labels it does not want.
            switch (aggregationType)
            {
                case TelemetryAggregationType.Day:
                    HorizontalAxisFormatter = new DailyLabelFormatter();
                    HorizontalAxisMajorStep = 1;
                    HorizontalAxisMajorStepUnit = TimeInterval.Hour;
                    break;

                case TelemetryAggregationType.Weekly:
                    HorizontalAxisFormatter = new WeeklyLabelFormatter(Language);
                    HorizontalAxisMajorStep = 6;
                    HorizontalAxisMajorStepUnit = TimeInterval.Hour;
                    break;

                case TelemetryAggregationType.Month:
                    HorizontalAxisFormatter = new MonthLabelFormatter();
                    HorizontalAxisMajorStep = 1;
                    HorizontalAxisMajorStepUnit = TimeInterval.Day;
                    break;

                case TelemetryAggregationType.Year:
                    HorizontalAxisFormatter = new YearLabelFormatter(Language);
                    HorizontalAxisMajorStep = 1;
                    HorizontalAxisMajorStepUnit = TimeInterval.Month;
                    break;
            }

            // Set last, after the formatter and step it corresponds to.
            HorizontalAxisTelemetryAggregationType = aggregationType;
        }

        /// <summary>
        /// Maximum for an axis. A null series gives 50, and an empty or all-null series gives 100.
        /// The adjustments keep the result above minValue: 0 and 0 become 100, equal values such as
        /// 21 and 21 give 22, and a max below min becomes min + 1.
        /// </summary>
        private float GetTelemetryDataMax(IEnumerable<TelemetryValue> data, float minValue)
        {
            var maxValue = data == null ? 50f : data.Max(x => x.Value) ?? 100f;

            if (minValue.Equals(0.0f) && maxValue.Equals(0.0f))
            {
                maxValue = 100f;
            }
            else if (Math.Abs(minValue - maxValue) < 0.0001)
            {
                maxValue += 1;
            }
            else if (maxValue < minValue)
            {
                maxValue = minValue + 1;
            }

            return maxValue;
        }

        private float GetTelemetryDataMin(IEnumerable<TelemetryValue> data)
        {
            // A null series gives 4. An empty or all-null series gives 0, because the nullable Min
            // returns null and GetValueOrDefault turns it into 0.
            return data == null ? 4f : data.Min(x => x.Value).GetValueOrDefault();
        }

        /// <summary>
        /// On a REST or multiple-calls error it calls the matching handler and returns the empty
        /// collection. Any other exception reaches the catch in GetTelemetryData.
        /// </summary>
        private async Task<ObservableCollection<TelemetryValue>> GetTemperatureData(TelemetryAggregationType telemetryAggregationType, DateTime date)
        {
            ObservableCollection<TelemetryValue> data = new ObservableCollection<TelemetryValue>();

            try
            {
                var telemetryTemperature = await RestServices.GetTelemetryValues(_thermostat, TelemetryTerm.Temperature, telemetryAggregationType, date);
                // Copies the results into a new ObservableCollection for the chart binding.
                telemetryTemperature.ForEach(data.Add);
            }
            catch (RestServicesException ex)
            {
                await HandleApiError(ex);
            }
            catch (MultipleCallsException ex)
            {
                await HandleMultipleCallsApiError(ex);
            }
            return data;
        }

        /// <summary>
        /// Same pattern as GetTemperatureData, for the humidity term.
        /// </summary>
        private async Task<ObservableCollection<TelemetryValue>> GetHumidityData(TelemetryAggregationType telemetryAggregationType, DateTime date)
        {
            ObservableCollection<TelemetryValue> data = new ObservableCollection<TelemetryValue>();
            try
            {
                var telemetryHumidity = await RestServices.GetTelemetryValues(_thermostat, TelemetryTerm.Humidity, telemetryAggregationType, date);
                telemetryHumidity.ForEach(data.Add);
            }
            catch (RestServicesException ex)
            {
                await HandleApiError(ex);
            }
            catch (MultipleCallsException ex)
            {
                await HandleMultipleCallsApiError(ex);
            }

            return data;
        }

        /// <summary>
        /// Same pattern as GetTemperatureData, for the ignitions term, and it logs the number of
        /// values received.
        /// </summary>
        private async Task<ObservableCollection<TelemetryValue>> GetIgnitionData(TelemetryAggregationType telemetryAggregationType, DateTime date)
        {
            var data = new ObservableCollection<TelemetryValue>();
            try
            {
                var telemetryIgnition = await RestServices.GetTelemetryValues(_thermostat, TelemetryTerm.Ignitions, telemetryAggregationType, date);
                TKLog.Log("Telemetry ignition count: {0}", telemetryIgnition.Count);

                telemetryIgnition.ForEach(data.Add);
            }
            catch (RestServicesException ex)
            {
                await HandleApiError(ex);
            }
            catch (MultipleCallsException ex)
            {
                await HandleMultipleCallsApiError(ex);
            }
            return data;
        }

        /// <summary>
        /// Placeholder series: one point per hour of today, each with a null Value, so the chart
        /// draws a time axis but no line.
        /// </summary>
        private ObservableCollection<TelemetryValue> EmptyData()
        {
            ObservableCollection<TelemetryValue> data = new ObservableCollection<TelemetryValue>();
            GetDateTimeList(TelemetryAggregationType.Day).ForEach(timestamp =>
            {
                data.Add(new TelemetryValue
                {
                    Timestamp = timestamp,
                    Value = null
                });
            });
            return data;
        }

        /// <summary>
        /// Builds the timestamps of the current period. Day gives 24 hourly points, Weekly 7 days
        /// from Monday, Month always 30 days from the 1st whatever the month length, and Year the
        /// first of each of the 12 months.
        /// </summary>
        private IEnumerable<DateTime> GetDateTimeList(TelemetryAggregationType telemetryAggregationType)
        {
            List<DateTime> dates = new List<DateTime>();
            switch (telemetryAggregationType)
            {
                case TelemetryAggregationType.Day:
                    for (int i = 0; i < 24; i++)
                    {
                        DateTime date = DateTime.Now;
                        dates.Add(new DateTime(date.Year, date.Month, date.Day, i, 0, 0, 0));
                    }
                    break;
                case TelemetryAggregationType.Weekly:
                    for (int i = 0; i < 7; i++)
                    {
                        DateTime date = DateTime.Now;
                        DateTime firstDayOfWeek = date.GetFirstDayOfWeek(DayOfWeek.Monday);
                        dates.Add(firstDayOfWeek.AddDays(i));

                    }
                    break;
                case TelemetryAggregationType.Month:
                    for (int i = 0; i < 30; i++)
                    {
                        DateTime date = DateTime.Now;
                        DateTime firstDayOfMonth = date.GetFirstDayOfMonth();

                        dates.Add(firstDayOfMonth.AddDays(i));
                    }
                    break;
                case TelemetryAggregationType.Year:
                    for (int i = 0; i < 12; i++)
                    {
                        DateTime date = DateTime.Now;
                        DateTime firstDayOfYear = date.GetFirstDayOfYear();

                        dates.Add(firstDayOfYear.AddMonths(i));
                    }
                    break;
            }
            return dates;

        }

        /// <summary>
        /// Labels only hours divisible by 4 (0, 4, 8, 12, 16, 20) and blanks the rest of the hourly
        /// ticks.
        /// </summary>
        class DailyLabelFormatter : LabelFormatterBase<DateTime>
        {
            public override string FormatTypedValue(DateTime value)
            {
                return value.Hour % 4 == 0 ? value.Hour.ToString() : string.Empty;
            }

            bool[] hoursDone = new bool[24];
        }

        /// <summary>
        /// With 6-hour ticks, only the midnight tick of each day gets a label: the first letter of
        /// the day's abbreviated name in the language's culture, upper-cased.
        /// </summary>
        class WeeklyLabelFormatter : LabelFormatterBase<DateTime>
        {
            private Models.Enum.Language Language;

            public WeeklyLabelFormatter(Models.Enum.Language language)
            {
                Language = language;
            }

            public override string FormatTypedValue(DateTime value)
            {
                return value.Hour == 0 && value.Minute == 0 ? value.ConvertWithFormat("ddd", LanguageUtils.GetCultureInfoFromLanguage(Language)).Substring(0, 1).ToUpper() : string.Empty;
            }
        }

        /// <summary>
        /// Labels the 1st, the last day of the month and every day divisible by 4. In a 30-day
        /// month that gives 1, 4, 8, 12, 16, 20, 24, 28 and 30.
        /// </summary>
        class MonthLabelFormatter : LabelFormatterBase<DateTime>
        {
            public override string FormatTypedValue(DateTime value)
            {
                if (value.Day == 1)
                {
                    return value.Day.ToString();
                }
                else if (value.Day == value.GetLastDayOfMonth().Day)
                    return value.Day.ToString();
                else
                    return value.Day % 4 == 0 ? value.Day.ToString() : string.Empty;
            }
        }

        /// <summary>
        /// Labels each monthly tick with the month's abbreviated name in the language's culture,
        /// converted to title case.
        /// </summary>
        class YearLabelFormatter : LabelFormatterBase<DateTime>
        {
            private Language Language;

            public YearLabelFormatter(Language language)
            {
                Language = language;
            }
            public override string FormatTypedValue(DateTime value)
            {
                return value.ConvertWithFormat("MMM", LanguageUtils.GetCultureInfoFromLanguage(Language)).ToTitleCase();
            }
        }
    }
}
