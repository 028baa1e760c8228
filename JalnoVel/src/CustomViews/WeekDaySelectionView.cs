/*
 * A strip of seven day tabs, Monday to Sunday, labelled with the current culture's short day
 * names. Tapping a tab sets SelectedDayWeek, and the selected tab is filled white.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JalnoVel.Libraries;
using JalnoVel.Pages;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    public class WeekDaySelectionView : ContentView
    {
        /// <summary>
        /// Two-way by default and starts at Monday, so the first tab is selected until something
        /// else is set.
        /// </summary>
        public static readonly BindableProperty SelectedDayWeekProperty =
            BindableProperty.Create(nameof(SelectedDayWeek), typeof(DayOfWeek), typeof(WeekDaySelectionView), DayOfWeek.Monday, BindingMode.TwoWay);

        public DayOfWeek SelectedDayWeek
        {
            get => (DayOfWeek)GetValue(SelectedDayWeekProperty);
            set => SetValue(SelectedDayWeekProperty, value);
        }

        /// <summary>
        /// Maps each day to its tab, so UpdateUI can recolour all seven without walking the grid's
        /// children.
        /// </summary>
        private readonly Dictionary<DayOfWeek, ExtendedContentView> _dayViews = new Dictionary<DayOfWeek, ExtendedContentView>();

        public WeekDaySelectionView()
        {
            SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == SelectedDayWeekProperty.PropertyName)
            {
                UpdateUI();
            }
        }

        private void SetupUI()
        {
            var layout = new Grid { ColumnSpacing = UIConstants.Padding4 };

            for (var i = 0; i < 7; i++)
            {
                // Monday first: i = 0 gives Monday and i = 6 gives Sunday.
                var day = (DayOfWeek)((i + 1) % 7);
                // Each tab's command captures this iteration's own day variable, so tapping the
                // third column always selects Wednesday. The day name comes from the culture
                // current when the view is built. The label is input-transparent, so a tap on the
                // text reaches the tab's recognizer.
                var dayView = new ExtendedContentView
                {
                    CornerRadius = UIConstants.DefaultCornerRadius,
                    HeightRequest = UIConstants.HorizontalItemSelectorHeight,
                    Content = new Label
                    {
                        Style = UIConstants.SemiBold12TextStyle,
                        Text = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName(day),
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        InputTransparent = true
                    },
                    Command = new TKCommand(() => SelectedDayWeek = day)
                };

                _dayViews[day] = dayView;
                // Column i, row 0: the grid gets one column per tab, with Monday at column 0.
                layout.Children.Add(dayView, i, 0);
            }

            Content = layout;
            // Colours the tabs for the default Monday, which raises no change of its own.
            UpdateUI();
        }

        /// <summary>
        /// Each pass sets every tab: the selected one white with dark teal text, the rest with the
        /// list-item background and white text.
        /// </summary>
        private void UpdateUI()
        {
            foreach (var dayView in _dayViews)
            {
                var isSelected = dayView.Key == SelectedDayWeek;
                dayView.Value.BackgroundColor = isSelected ? Color.White : UIConstants.ModalListViewItemBackgroundColor;
                ((Label)dayView.Value.Content).TextColor = isSelected ? UIConstants.DarkTealColor : Color.White;
            }
        }
    }
}
