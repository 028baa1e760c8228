/*
 * A pair of hour and minute wheels with a ":" separator, exposing the selection as a bindable
 * DateTime. Scrolling either wheel rebuilds Time from the items the two wheels currently show, on
 * a fixed date, through GetDateTimeFromPicker. Setting Time from outside moves the wheels to its
 * hour and minute, but only while both wheels still sit at index 0. The wheels hold two-digit
 * strings from UIConstants.HourValues and MinuteValues, and every lookup matches against those
 * strings.
 */
using System;
using CarouselView.FormsPlugin.Abstractions;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Pages;
using Xamarin.Forms;
using XamForms.PickerView;

namespace JalnoVel.CustomViews.Pickers
{
    public class TimePicker : ContentView
    {

        public static readonly BindableProperty TimeProperty = BindableProperty.Create(
            propertyName: nameof(Time),
            returnType: typeof(DateTime),
            declaringType: typeof(TimePicker),
            defaultValue: new DateTime(),
            defaultBindingMode: BindingMode.OneWay
        );

        public DateTime Time
        {
            get => (DateTime)GetValue(TimeProperty);
            set => SetValue(TimeProperty, value);
        }

        private PickerView _hoursPicker;
        private PickerView _minutesPicker;

        public TimePicker()
        {
            SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName?.Equals(TimePicker.TimeProperty.PropertyName) == true)
            {
                // The numbers are padded to two digits, so 7 becomes "07", to match the wheel item
                // strings that IndexOf searches.
                var hours = Time.Hour.ToString().PadLeft(2, '0');
                var minutes = Time.Minute.ToString().PadLeft(2, '0');
                // Trace for a Time of 07:05 on fresh wheels. Setting the hour index fires that
                // wheel's handler, so Time becomes 07:00. That change skips this block, because
                // the hour index is no longer 0. The minute index is then set, and Time ends at
                // 07:05. Later changes, including the ones the wheels cause, leave the wheels
                // alone.
                if (_hoursPicker.SelectedIndex == 0 && _minutesPicker.SelectedIndex == 0)
                {
                    _hoursPicker.SelectedIndex = UIConstants.HourValues.IndexOf(hours);
                    _minutesPicker.SelectedIndex = UIConstants.MinuteValues.IndexOf(minutes);
                }
            }
        }

        private void SetupUI()
        {
            // The wheel is 66 units wide on Android and 55 on other platforms. The same widths are
            // used for the minutes wheel.
            _hoursPicker = new PickerView
            {
                WidthRequest = Device.RuntimePlatform.Equals(Device.Android) ? 66 : 55,
                FontSize = UIConstants.FontSize25,
                FontFamily = UIConstants.FontSemiBold,
                TextColor = UIConstants.DarkTealColor,
                IsCircularWheel = false,
                ItemsSource = UIConstants.HourValues
            };
            _hoursPicker.SelectedIndexChanged += (sender, args) =>
            {
                Time = GetDateTimeFromPicker();
            };

            _minutesPicker = new PickerView
            {
                WidthRequest = Device.RuntimePlatform.Equals(Device.Android) ? 66 : 55,
                FontSize = UIConstants.FontSize25,
                FontFamily = UIConstants.FontSemiBold,
                TextColor = UIConstants.DarkTealColor,
                IsCircularWheel = false,
                ItemsSource = UIConstants.MinuteValues
            };
            _minutesPicker.SelectedIndexChanged += (sender, args) =>
            {
                Time = GetDateTimeFromPicker();
            };

            var separator = new Label
            {
                Style = UIConstants.SemiBold16TextStyle,
                TextColor = UIConstants.DarkTealColor,
                Text = ":",
            };
            AbsoluteLayout.SetLayoutBounds(separator, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(separator, AbsoluteLayoutFlags.PositionProportional);


            // The negative spacing pulls the two wheels together, and the separator sits centered
            // over them in the AbsoluteLayout.
            var pickersStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = -8,
                Children =
                {
                    _hoursPicker,
                    _minutesPicker
                }
            };

            var timePickerLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    pickersStackLayout,
                    separator
                }
            };
            Content = timePickerLayout;
        }

        /// <summary>
        /// Builds a "dd/MM/yyyy HH:mm" string on 1 January 1970 from the current wheel items and
        /// parses it with that same format. For example, hours "14" and minutes "30" give
        /// 01/01/1970 14:30. A minute index of -1 becomes "00", and the modulo keeps a minute index
        /// within the item count.
        /// </summary>
        private DateTime GetDateTimeFromPicker()
        {
            var selectedMinuteIndex = _minutesPicker.SelectedIndex % _minutesPicker.ItemsSource.GetCount();
            var DateTimeString = "01/01/1970 " +
                                      _hoursPicker.ItemsSource.GetItem(_hoursPicker.SelectedIndex) + ":" +
                                      (_minutesPicker.SelectedIndex != -1
                                          ? _minutesPicker.ItemsSource.GetItem(selectedMinuteIndex)
                                          : "00");
            var DateTime = DateTimeString.ToDateTime("dd/MM/yyyy HH:mm");

            return DateTime;
        }
    }
}
