/*
 * Two wheels for a day and a month (month names from the current culture), kept in step with a
 * bindable DateTimeValue whose year is kept as it is. Changing the month rebuilds the day list for
 * that month and pulls the day back if it no longer fits, so 31 March becomes 30 April.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JalnoVel.Pages;
using Xamarin.Forms;
using XamForms.PickerView;

namespace JalnoVel.CustomViews.Pickers
{
    /// <summary>
    /// Holds no date apart from DateTimeValue: both wheels are redrawn from it, and every wheel
    /// turn builds a new date and writes it back into it.
    /// </summary>
    public class DayMonthPicker : ContentView
    {
        /// <summary>
        /// TwoWay, so a date built from the wheels reaches a bound source. Until a value is set,
        /// the default is 1 January of year 1, so the wheels start on day 1 of January with 31
        /// days.
        /// </summary>
        public static readonly BindableProperty DateTimeValueProperty =
            BindableProperty.Create(nameof(DateTimeValue), typeof(DateTime), typeof(DayMonthPicker), default(DateTime), BindingMode.TwoWay);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(DayMonthPicker), UIConstants.DarkTealColor);

        public DateTime DateTimeValue
        {
            get => (DateTime)GetValue(DateTimeValueProperty);
            set => SetValue(DateTimeValueProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        private PickerView _daysPicker;
        private PickerView _monthsPicker;
        /// <summary>
        /// True only while UpdateWheels replaces the day list and moves both wheels. The
        /// SelectedIndexChanged handlers then return early, so they cannot write back a date that
        /// mixes the old and new selections.
        /// </summary>
        private bool _doNotUpdate;

        public DayMonthPicker()
        {
            SetupUI();
        }

        /// <summary>
        /// Every change to DateTimeValue comes here and redraws the wheels, whether it came from a
        /// binding or from UpdateValueFromWheels.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == DateTimeValueProperty.PropertyName)
            {
                UpdateWheels();
            }
            else if (propertyName == TextColorProperty.PropertyName)
            {
                _daysPicker.TextColor = TextColor;
                _monthsPicker.TextColor = TextColor;
            }
        }

        private void SetupUI()
        {
            var monthNames = new List<string>();
            // The list index is the month number minus one, and UpdateWheels and
            // UpdateValueFromWheels rely on that mapping.
            for (var month = 1; month <= 12; month++)
            {
                monthNames.Add(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(month));
            }

            _daysPicker = new PickerView
            {
                FontSize = UIConstants.FontSize16,
                FontFamily = UIConstants.FontSemiBold,
                TextColor = TextColor,
                IsCircularWheel = false
            };
            // Both wheels call the same method, which reads both selected indexes together rather
            // than the one that changed.
            _daysPicker.SelectedIndexChanged += (sender, args) => UpdateValueFromWheels();

            _monthsPicker = new PickerView
            {
                ItemsSource = monthNames,
                FontSize = UIConstants.FontSize16,
                FontFamily = UIConstants.FontSemiBold,
                TextColor = TextColor,
                IsCircularWheel = false
            };
            _monthsPicker.SelectedIndexChanged += (sender, args) => UpdateValueFromWheels();

            var grid = new Grid
            {
                Padding = new Thickness(UIConstants.Padding10, 0),
                ColumnSpacing = UIConstants.Padding10,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(.4, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(.6, GridUnitType.Star) }
                }
            };
            grid.Children.Add(_daysPicker, 0, 0);
            grid.Children.Add(_monthsPicker, 1, 0);

            Content = grid;
            // Syncs the new wheels with the current value, which is the default date unless one
            // was set already.
            UpdateWheels();
        }

        private void UpdateWheels()
        {
            _doNotUpdate = true;
            // The list is built from the year as well as the month, so February gets 29 entries in
            // a leap year. The list is rebuilt before the day is selected, so the index is never
            // past its end.
            _daysPicker.ItemsSource = DaysOfMonth(DateTimeValue.Year, DateTimeValue.Month);
            _daysPicker.SelectedIndex = DateTimeValue.Day - 1;
            _monthsPicker.SelectedIndex = DateTimeValue.Month - 1;
            _doNotUpdate = false;
        }

        private void UpdateValueFromWheels()
        {
            if (_doNotUpdate) return;

            var year = DateTimeValue.Year;
            // Clamps to 1–12, so a month wheel with no selection (index -1) is read as January.
            var month = Math.Min(Math.Max(_monthsPicker.SelectedIndex + 1, 1), 12);
            // The day is clamped to the new month's length. For example, with 31 January shown and
            // the month wheel moved to February of a non-leap year, the day index gives 31,
            // DaysInMonth gives 28, and the date becomes 28 February. Setting it redraws the days
            // as 28 entries with index 27.
            var day = Math.Min(Math.Max(_daysPicker.SelectedIndex + 1, 1), DateTime.DaysInMonth(year, month));

            var value = new DateTime(year, month, day);
            if (value != DateTimeValue)
            {
                DateTimeValue = value;
            }
        }

        /// <summary>
        /// Returns "1" up to the month's length (28 to 31), so each day's index is the day minus
        /// one.
        /// </summary>
        private static List<string> DaysOfMonth(int year, int month)
        {
            var days = new List<string>();
            for (var day = 1; day <= DateTime.DaysInMonth(year, month); day++)
            {
                days.Add(day.ToString());
            }
            return days;
        }
    }
}
