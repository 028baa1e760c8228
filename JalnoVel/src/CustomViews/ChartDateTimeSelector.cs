/*
 * Shows a chart's current period as a tappable label between previous and next arrow buttons in a
 * three-column grid. The arrows shift Date by one day, week, month or year depending on
 * DateTimeAggregationType. Tapping the label opens a day/month/year popup picker, and a confirmed
 * choice replaces Date. A change to Date, the aggregation type or Language goes through
 * OnPropertyChanged, which fades the label out, rebuilds its text in the culture for Language, and
 * fades it back in. The label is created in the constructor, so it exists before any of these
 * properties can change.
 */
using System;
using JalnoVel.Helpers;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Libraries;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Image = Xamarin.Forms.Image;
using JalnoVel.CustomViews.Pickers;

namespace JalnoVel.CustomViews
{
    public class ChartDateTimeSelector : ContentView
    {
        /// <summary>
        /// Sets how far the arrow buttons step and how the label text is formatted. It is two-way
        /// bindable, so a page can both read and set it.
        /// </summary>
        public TelemetryAggregationType DateTimeAggregationType
        {
            get => (TelemetryAggregationType)GetValue(DateTimeAggregationTypeProperty);
            set => SetValue(DateTimeAggregationTypeProperty, value);
        }

        /// <summary>
        /// The date currently shown. The arrows and the popup picker write it, and the two-way
        /// binding carries the new value back to the bound source.
        /// </summary>
        public DateTime Date
        {
            get => (DateTime)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        /// <summary>
        /// Picks the culture used to format the label, and is passed to the popup picker when it
        /// opens.
        /// </summary>
        public Language Language
        {
            get => (Language)GetValue(LanguageProperty);
            set => SetValue(LanguageProperty, value);
        }

        //UI Components
        private Label _itemLabel;

        public static readonly BindableProperty DateTimeAggregationTypeProperty =
            BindableProperty.Create("SelectedItem", typeof(TelemetryAggregationType),
                typeof(ChartTelemetryAggregationSelector), TelemetryAggregationType.Day, BindingMode.TwoWay);

        public static readonly BindableProperty DateProperty =
            BindableProperty.Create(nameof(Date), typeof(DateTime),
                typeof(ChartDateTimeSelector), null, BindingMode.TwoWay);

        public static readonly BindableProperty LanguageProperty =
            BindableProperty.Create(nameof(Language), typeof(Language),
                typeof(Language), Language.None, BindingMode.TwoWay);

        public ChartDateTimeSelector()
        {
            SetupUI();
        }

        /// <summary>
        /// Only the three bindable properties that affect the label text trigger a relabel; any
        /// other property change just runs the base handler.
        /// </summary>
        protected override async void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName != null && (propertyName.Equals(DateProperty.PropertyName)
                                         || propertyName.Equals(DateTimeAggregationTypeProperty.PropertyName)
                                         || propertyName.Equals(LanguageProperty.PropertyName)))
            {
                // The text is swapped while the label is faded out, so the new value appears with
                // the fade-in rather than replacing the old text abruptly.
                await _itemLabel.FadeTo(0, UIConstants.ShortAnimationTime);
                UpdateDateTimeFormat();
                await _itemLabel.FadeTo(1, UIConstants.ShortAnimationTime);
            }
        }

        private void SetupUI()
        {
            // Both buttons use the same "arrow" image, and rotating it 180 degrees makes it point
            // the other way. InputTransparent lets taps reach the enclosing button.
            var upArrow = new Image
            {
                VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, Source = "arrow", Rotation = 180, InputTransparent = true
            };

            // Steps back one unit. With Weekly, for example, ShowDateTime(-1) moves Date back 7
            // days.
            var prevButton = new ExtendedContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand, HeightRequest = UIConstants.HorizontalItemSelectorHeight, Command = new TKCommand(() => { ShowDateTime(-1); }), Content = upArrow
            };

            var downArrow = new Image
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "arrow",
                InputTransparent = true
            };

            var nextButton = new ExtendedContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = UIConstants.HorizontalItemSelectorHeight, Command = new TKCommand(() => { ShowDateTime(1); }),
                Content = downArrow
            };

            _itemLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = UIConstants.SemiBold14TextStyle,
                TextColor = Color.White
            };

            // A single tap on the label opens the picker, preloaded with the current Date and
            // Language, and pushes it with animation.
            TapGestureRecognizer recognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            recognizer.Tapped += async (sender, e) => {
                DayMonthYearPopupPicker dayMonthYearPicker = new DayMonthYearPopupPicker(Language)
                {
                    HeaderText = AppLocalizations.thermostat_settings_page_show_analytics,
                    DateTimeValue = Date,
                    OnDismiss = (confirm, index, value) =>
                    {
                        // A cancelled picker leaves Date untouched. Only index -2 with a non-null
                        // value is taken as a chosen date, and assigning Date then triggers the
                        // fade and relabel.
                        if (!confirm)
                            return;
                        if (index == -2 && value != null)
                        {
                            DateTime date = (DateTime)value;
                            Date = date;
                        }
                    }
                };
                await PopupNavigation.Instance.PushAsync(dayMonthYearPicker, true);
            };
            _itemLabel.GestureRecognizers.Add(recognizer);

            Grid grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0
            };
            // The outer columns match the buttons' HeightRequest, which gives square button cells.
            // The middle star column gives the label all the remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = UIConstants.HorizontalItemSelectorHeight });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = UIConstants.HorizontalItemSelectorHeight });
            grid.Children.Add(prevButton, 0, 0);
            grid.Children.Add(_itemLabel, 1, 0);
            grid.Children.Add(nextButton, 2, 0);

            this.Content = grid;
        }

        /// <summary>
        /// Moves Date by increment units of the current aggregation type. AddMonths and AddYears
        /// clamp the day to the target month's length, so 31 January plus one month gives the last
        /// day of February. A type without a case leaves Date unchanged.
        /// </summary>
        private void ShowDateTime(int increment)
        {
            switch (DateTimeAggregationType)
            {
                case TelemetryAggregationType.Day:
                    Date = Date.AddDays(increment);
                    break;
                case TelemetryAggregationType.Weekly:
                    Date = Date.AddDays(increment * 7);
                    break;
                case TelemetryAggregationType.Month:
                    Date = Date.AddMonths(increment);
                    break;
                case TelemetryAggregationType.Year:
                    Date = Date.AddYears(increment);
                    break;
            }
        }

        /// <summary>
        /// Writes the label text for the current aggregation type, using the culture mapped from
        /// Language. Day, month and year texts are title-cased. The weekly text comes from
        /// ConvertWithWeekFormat with Monday as the first day of the week and is not title-cased. A
        /// type without a case keeps the previous text.
        /// </summary>
        private void UpdateDateTimeFormat()
        {
            switch (DateTimeAggregationType)
            {
                case TelemetryAggregationType.Day:
                    _itemLabel.Text = Date.ConvertWithFormat(UIConstants.ChartDailyDateFormat, LanguageUtils.GetCultureInfoFromLanguage(Language)).ToTitleCase();
                    break;
                case TelemetryAggregationType.Weekly:
                    _itemLabel.Text = Date.ConvertWithWeekFormat(DayOfWeek.Monday,
                        LanguageUtils.GetCultureInfoFromLanguage(Language));
                    break;
                case TelemetryAggregationType.Month:
                    _itemLabel.Text = Date.ConvertWithFormat(UIConstants.ChartMonthlyDateFormat, LanguageUtils.GetCultureInfoFromLanguage(Language)).ToTitleCase();
                    break;
                case TelemetryAggregationType.Year:
                    _itemLabel.Text = Date.ConvertWithFormat(UIConstants.ChartYearlyDateFormat, LanguageUtils.GetCultureInfoFromLanguage(Language)).ToTitleCase();
                    break;
            }
        }
    }
}
