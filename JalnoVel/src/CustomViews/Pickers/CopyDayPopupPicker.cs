/*
 * A popup for copying one day's profile to other days: a wheel picks the day to copy from
 * (CopyDayFrom) and a list of day rows, each ticked or unticked by a tap, picks the days to copy
 * to (CopyDaysTo, replaced by a new list on each tap so a binding sees the change). Days run
 * Monday to Sunday with the current culture's names. The caller's ConfirmButtonCommand does the
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JalnoVel.Libraries;
using JalnoVel.Pages;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Xamarin.Forms;
using XamForms.PickerView;

namespace JalnoVel.CustomViews.Pickers
{
    /// <summary>
    /// The wheel and the tick rows both use the _days order, so a wheel index and a position in
    /// _days always name the same day.
    /// </summary>
    public class CopyDayPopupPicker : JalnoVel.Pages.Popups.Picker
    {
        public static readonly BindableProperty CopyDayFromProperty =
            BindableProperty.Create(nameof(CopyDayFrom), typeof(DayOfWeek), typeof(CopyDayPopupPicker), DayOfWeek.Monday, BindingMode.TwoWay);

        /// <summary>
        /// The default is null. A tap treats null as an empty selection, and UpdateDaysTo shows no
        /// ticks for it.
        /// </summary>
        public static readonly BindableProperty CopyDaysToProperty =
            BindableProperty.Create(nameof(CopyDaysTo), typeof(List<DayOfWeek>), typeof(CopyDayPopupPicker), null, BindingMode.TwoWay);

        public DayOfWeek CopyDayFrom
        {
            get => (DayOfWeek)GetValue(CopyDayFromProperty);
            set => SetValue(CopyDayFromProperty, value);
        }

        public List<DayOfWeek> CopyDaysTo
        {
            get => (List<DayOfWeek>)GetValue(CopyDaysToProperty);
            set => SetValue(CopyDaysToProperty, value);
        }

        /// <summary>
        /// This list holds Monday to Sunday, filled in the constructor before SetupUI reads it.
        /// </summary>
        private readonly List<DayOfWeek> _days = new List<DayOfWeek>();
        private PickerView _dayFromPicker;
        /// <summary>
        /// This maps each day to the tick image of its row, so UpdateDaysTo can show or hide the
        /// ticks by day.
        /// </summary>
        private readonly Dictionary<DayOfWeek, Image> _dayToChecks = new Dictionary<DayOfWeek, Image>();

        public CopyDayPopupPicker()
        {
            // Monday first: i = 0 gives Monday and i = 6 gives Sunday.
            for (var i = 0; i < 7; i++)
            {
                // DayOfWeek numbers Sunday 0, so the modulo makes i = 6 wrap to Sunday.
                _days.Add((DayOfWeek)((i + 1) % 7));
            }

            SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == CopyDayFromProperty.PropertyName)
            {
                // IndexOf turns the day into a wheel row, so Monday gives 0 and Sunday gives 6.
                // The resulting SelectedIndexChanged writes back the same day, so no further
                // change follows.
                _dayFromPicker.SelectedIndex = _days.IndexOf(CopyDayFrom);
            }
            else if (propertyName == CopyDaysToProperty.PropertyName)
            {
                UpdateDaysTo();
            }
        }

        private void SetupUI()
        {
            var dayNames = new List<string>();
            // The names are built in _days order, so wheel row n shows the name of _days[n].
            _days.ForEach(day => dayNames.Add(CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(day)));

            _dayFromPicker = new PickerView
            {
                ItemsSource = dayNames,
                FontSize = UIConstants.FontSize16,
                FontFamily = UIConstants.FontSemiBold,
                TextColor = UIConstants.DarkTealColor,
                IsCircularWheel = false,
                HeightRequest = 120
            };
            _dayFromPicker.SelectedIndexChanged += (sender, args) =>
            {
                // This bounds check ignores an index of -1 or one beyond the list, which leaves
                // CopyDayFrom unchanged.
                if (_dayFromPicker.SelectedIndex >= 0 && _dayFromPicker.SelectedIndex < _days.Count)
                {
                    CopyDayFrom = _days[_dayFromPicker.SelectedIndex];
                }
            };

            var daysToLayout = new StackLayout { Spacing = 0 };
            foreach (var day in _days)
            {
                var check = new Image
                {
                    Source = "done_blue",
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    IsVisible = false
                };
                _dayToChecks[day] = check;

                // The row content is InputTransparent, so a tap on the label or the tick reaches
                // this row's Command.
                daysToLayout.Children.Add(new ExtendedContentView
                {
                    Padding = new Thickness(UIConstants.Padding16, UIConstants.Padding8),
                    Content = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        InputTransparent = true,
                        Children =
                        {
                            new Label
                            {
                                Style = UIConstants.Regular14DarkTealTextStyle,
                                Text = CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(day)
                            },
                            check
                        }
                    },
                    Command = new TKCommand(() =>
                    {
                        // The current list is copied rather than edited in place. With CopyDaysTo
                        // [Tuesday], a tap on Tuesday removes it and leaves []. A tap on Friday
                        // instead finds nothing to remove and gives [Tuesday, Friday].
                        var daysTo = new List<DayOfWeek>(CopyDaysTo ?? new List<DayOfWeek>());
                        if (!daysTo.Remove(day))
                        {
                            daysTo.Add(day);
                        }
                        // Assigning the new list raises OnPropertyChanged, which calls
                        // UpdateDaysTo to refresh the ticks.
                        CopyDaysTo = daysTo;
                    })
                });
            }

            CancelButtonImage = "cancel_blue";
            ConfirmButtonImage = "done_blue";
            Content = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(0, UIConstants.Padding16),
                Children =
                {
                    CreateHeaderLabel(AppLocalizations.thermostat_settings_page_copy_day_from),
                    _dayFromPicker,
                    CreateHeaderLabel(AppLocalizations.thermostat_settings_page_copy_day_to),
                    daysToLayout
                }
            };
        }

        /// <summary>
        /// This builds the centred title placed above each of the two sections.
        /// </summary>
        private static Label CreateHeaderLabel(string text)
        {
            return new Label
            {
                Style = UIConstants.SemiBold16DarkTealTextStyle,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = text
            };
        }

        private void UpdateDaysTo()
        {
            foreach (var dayToCheck in _dayToChecks)
            {
                // Comparing with true treats a null CopyDaysTo as containing no day, so every tick
                // is hidden.
                dayToCheck.Value.IsVisible = CopyDaysTo?.Contains(dayToCheck.Key) == true;
            }
        }
    }
}
