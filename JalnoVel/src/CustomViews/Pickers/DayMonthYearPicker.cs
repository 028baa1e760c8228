/*
 * Shows three non-circular wheels side by side for day, month name and year, and keeps them in
 * step with a bindable DateTimeValue. When DateTimeValue is set from outside, the wheels are moved
 * while _doNotUpdate holds back their change handlers. When the user turns a wheel, the matching
 * selected field is updated and DateTimeValue is rebuilt from the three fields. Changing the month
 * or year rebuilds the day list from DateTime.DaysInMonth and pulls the day back if it no longer
 * fits. Month names come from the culture of the language passed to the constructor.
 */
using JalnoVel.Helpers;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using System;
using System.Collections.Generic;
using XamForms.PickerView;
using Xamarin.Forms;

namespace JalnoVel.CustomViews.Pickers
{
    public class DayMonthYearPicker : ContentView
    {
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor),
                                    typeof(Xamarin.Forms.Color),
                                    typeof(DayMonthPicker),
                                    default(Xamarin.Forms.Color),
                                    BindingMode.TwoWay);

        /// <summary>
        /// Two-way, so a parent binding can set the date shown and also receive the dates the user
        /// turns to.
        /// </summary>
        public static readonly BindableProperty DateTimeValueProperty =
                    BindableProperty.Create(nameof(DateTimeValue),
                                            typeof(DateTime),
                                            typeof(DayMonthPicker),
                                            default(DateTime),
                                            BindingMode.TwoWay);

        public Xamarin.Forms.Color TextColor
        {
            set
            {
                SetValue(TextColorProperty, value);
            }
            get
            {
                return (Xamarin.Forms.Color)GetValue(TextColorProperty);
            }
        }

        public DateTime DateTimeValue
        {
            set
            {
                SetValue(DateTimeValueProperty, value);
            }

            get
            {
                return (DateTime)GetValue(DateTimeValueProperty);
            }
        }

        /// <summary>
        /// A new list is built on each month or year change and handed to the days wheel as
        /// ItemsSource, so wheel index i always shows day i+1.
        /// </summary>
        private List<string> _days = new List<string>();
        private PickerView _daysPicker;
        private PickerView _monthsPicker;
        private PickerView _yearPicker;
        /// <summary>
        /// Holds 101 entries, "2000" through "2100", so a year's wheel index is the year minus
        /// firstYear; for example, 2024 is index 24.
        /// </summary>
        private List<string> _years;
        /// <summary>
        /// Twelve month names from the culture, in calendar order, so index 0 is month 1.
        /// </summary>
        private readonly List<string> _monthsNames;

        private int _selectedMonth = 1;
        private int SelectedMonth
        {
            get => _selectedMonth;
            set
            {
                // Clamps to 1..12, so 0 becomes 1 and 13 becomes 12, then rebuilds the day list
                // because the month's length may differ.
                _selectedMonth = value <= 1 ? 1 : value >= 12 ? 12 : value;
                UpdateDaysForSelectedMonthAndYear();
            }
        }
        private int _selectedYear;
        public int SelectedYear
        {
            get => _selectedYear;
            set
            {
                // Setting the year also rebuilds the days, since the length of February depends on
                // the year.
                _selectedYear = value;
                UpdateDaysForSelectedMonthAndYear();
            }
        }
        private int _selectedDay = 1;
        /// <summary>
        /// True while OnPropertyChanged moves the wheels, so their SelectedIndexChanged handlers do
        /// not write a date back into DateTimeValue in the middle of the update.
        /// </summary>
        private bool _doNotUpdate = false;
        private readonly int firstYear = 2000;

        public DayMonthYearPicker(Language language)
        {
            _monthsNames = new List<string>();
            for (int i = 1; i < 13; i++)
            {
                _monthsNames.Add(LanguageUtils.GetCultureInfoFromLanguage(language).DateTimeFormat.GetMonthName(i));
            }
            _years = new List<string>();
            for (int i = 0; i <= 100; i++)
            {
                _years.Add((firstYear + i).ToString());
            }
            // Both lists are filled before this call, because SetupUI hands them to the wheels as
            // ItemsSource.
            _selectedYear = firstYear;
            SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName != null
                && propertyName.Equals(TextColorProperty.PropertyName))
            {
                _daysPicker.TextColor = TextColor;
                _monthsPicker.TextColor = TextColor;
                _yearPicker.TextColor = TextColor;
            }
            if (propertyName != null
                && propertyName.Equals(DateTimeValueProperty.PropertyName))
            {
                // The year is set before the month, and each setter rebuilds the day list for the
                // values so far. The day comes last, from DateTimeValue.Day, which is valid for
                // that month. With the flag set, moving the wheel indexes below does not feed a
                // date back into DateTimeValue.
                _doNotUpdate = true;
                SelectedYear = DateTimeValue.Year;
                SelectedMonth = DateTimeValue.Month;
                _selectedDay = DateTimeValue.Day;

                _daysPicker.SelectedIndex = _selectedDay - 1;
                _monthsPicker.SelectedIndex = SelectedMonth - 1;
                // The index is the offset from firstYear; for example, 2031 gives 31.
                _yearPicker.SelectedIndex = SelectedYear - firstYear;
                _doNotUpdate = false;
            }
        }

        private void SetupUI()
        {
            // Starts with an empty list; the days are filled once a year and month are set.
            _daysPicker = new PickerView()
            {
                ItemsSource = _days,
                IsCircularWheel = false,
                FontSize = UIConstants.FontSize16,
                FontFamily = UIConstants.FontSemiBold,
            };
            _daysPicker.SelectedIndexChanged += (sender, args) =>
            {
                if (!_doNotUpdate)
                {
                    // Wheel indexes are zero-based, so index 0 means day 1.
                    _selectedDay = _daysPicker.SelectedIndex + 1;
                    UpdateDateTimeFromSelection();
                }
            };

            _monthsPicker = new PickerView()
            {
                ItemsSource = _monthsNames,
                TextAlign = Device.RuntimePlatform.Equals("Android") ? TextAlignment.Start : TextAlignment.Center,
                FontSize = UIConstants.FontSize16,
                FontFamily = UIConstants.FontSemiBold,
                IsCircularWheel = false
            };

            _monthsPicker.SelectedIndexChanged += (sender, args) =>
            {
                if (!_doNotUpdate)
                {
                    // Going through SelectedMonth clamps the month and refreshes the day list
                    // before the date is rebuilt, so day 31 becomes 30 when April is chosen.
                    SelectedMonth = _monthsPicker.SelectedIndex + 1;
                    UpdateDateTimeFromSelection();
                }
            };

            _yearPicker = new PickerView()
            {
                ItemsSource = _years,
                TextAlign = Device.RuntimePlatform.Equals("Android") ? TextAlignment.Start : TextAlignment.Center,
                FontSize = UIConstants.FontSize16,
                FontFamily = UIConstants.FontSemiBold,
                IsCircularWheel = false
            };

            _yearPicker.SelectedIndexChanged += (sender, args) =>
            {
                if (!_doNotUpdate)
                {
                    SelectedYear = firstYear + _yearPicker.SelectedIndex;
                    UpdateDateTimeFromSelection();
                }
            };

            // Star widths of .3, .4 and .3 give the month-name column the widest share.
            var grid = new Grid
            {
                Padding = new Thickness(10, 0, 10, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(.3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(.4, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(.3, GridUnitType.Star) },
                },
                ColumnSpacing = 10,
            };
            grid.Children.Add(_daysPicker, 0, 0);
            grid.Children.Add(_monthsPicker, 1, 0);
            grid.Children.Add(_yearPicker, 2, 0);

            Content = grid;

        }
        /// <summary>
        /// For example, with day 31, month 2 and year 2023, DaysInMonth gives 28, the list holds
        /// "1" to "28", and the day drops to 28 at index 27. A day that fits is left as it is.
        /// </summary>
        private void UpdateDaysForSelectedMonthAndYear()
        {
            var numberOfDaysInSelectedMonth = DateTime.DaysInMonth(SelectedYear, SelectedMonth);
            _days = new List<string>();
            for (int i = 1; i <= numberOfDaysInSelectedMonth; i++)
            {
                _days.Add(i.ToString());
            }

            _daysPicker.ItemsSource = _days;

            if (_selectedDay > numberOfDaysInSelectedMonth)
            {
                _selectedDay = numberOfDaysInSelectedMonth;
                _daysPicker.SelectedIndex = _selectedDay - 1;
            }
        }

        private void UpdateDateTimeFromSelection()
        {
            // Formats the fields as a two-digit day, a two-digit month and the year, so day 5,
            // month 3 and year 2024 give "05-03-2024". That text is then parsed with the
            // ToDateTime extension and the format constant. Assigning DateTimeValue runs
            // OnPropertyChanged, which realigns the wheels with the flag set.
            DateTimeValue = string.Format("{0:00}-{1:00}-{2}", _selectedDay, SelectedMonth, SelectedYear).ToDateTime(UIConstants.SeasonStartDateWithYearFormatString);
        }
    }
}
