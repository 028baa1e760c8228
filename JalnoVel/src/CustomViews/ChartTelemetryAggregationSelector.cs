/*
 * A four-button segmented selector that chooses how chart telemetry is grouped: by year, month,
 * week or day. SelectedItem is the single source of truth. It is stored in a two-way bindable
 * property that defaults to Day, so a bound view model both drives the choice and receives it. A
 * tap writes SelectedItem, and a value set through a binding reaches UpdateSelectedItemUi through
 * OnPropertyChanged, which marks the matching button. The constructor builds the buttons before
 * any change can be handled.
 */
using System;
using JalnoVel.Libraries;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    public class ChartTelemetryAggregationSelector : ContentView
    {
        /// <summary>
        /// Two-way, so a tap pushes the new aggregation back to the bound source. The default Day
        /// matches the daily button being created already marked.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
            nameof(SelectedItem),
            typeof(TelemetryAggregationType),
            typeof(ChartTelemetryAggregationSelector),
            TelemetryAggregationType.Day,
            BindingMode.TwoWay);
        
        /// <summary>
        /// Kept as fields so UpdateSelectedItemUi can reset each button's highlight after the
        /// buttons are created.
        /// </summary>
        private ChartDataButton _yearlyButton;
        private ChartDataButton _monthlyButton;
        private ChartDataButton _weeklyButton;
        private ChartDataButton _dailyButton;

        public TelemetryAggregationType SelectedItem {
            get => (TelemetryAggregationType)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public ChartTelemetryAggregationSelector()
        {
            SetupUI();
        }

        /// <summary>
        /// Bindable properties raise this after their value changes, so a SelectedItem set from a
        /// binding also moves the highlight, not only a tap.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            
            // The null check keeps Equals from being called on a null name. Changes to any other
            // property leave the buttons as they are.
            if (propertyName != null && propertyName.Equals(SelectedItemProperty.PropertyName))
            {
                UpdateSelectedItemUi();
            }
        }

        private void SetupUI()
        {
            _yearlyButton = new ChartDataButton {
                Text = JalnoVel.Resources.AppLocalizations.analytics_page_yearly,
                OriginalBackgroundColor = Color.White,
                IsDataSelected = false,
                Command = new TKCommand(() => {
                    // Tapping the button that is already selected does nothing, so the bound
                    // source gets no repeated write.
                    if (SelectedItem != TelemetryAggregationType.Year) {
                        SelectedItem = TelemetryAggregationType.Year;
                        UpdateSelectedItemUi();
                    }
                })
            };

            _monthlyButton = new ChartDataButton {
                Text = JalnoVel.Resources.AppLocalizations.analytics_page_monthly,
                OriginalBackgroundColor = Color.White,
                IsDataSelected = false,
                Command = new TKCommand(() => {
                    if (SelectedItem != TelemetryAggregationType.Month) {
                        SelectedItem = TelemetryAggregationType.Month;
                        UpdateSelectedItemUi();
                    }
                })
            };

            _weeklyButton = new ChartDataButton {
                Text = JalnoVel.Resources.AppLocalizations.analytics_page_weekly,
                OriginalBackgroundColor = Color.White,
                IsDataSelected = false,
                Command = new TKCommand(() => {
                    if (SelectedItem != TelemetryAggregationType.Weekly) {
                        SelectedItem = TelemetryAggregationType.Weekly;
                        UpdateSelectedItemUi();
                    }
                })
            };

            _dailyButton = new ChartDataButton {
                Text = JalnoVel.Resources.AppLocalizations.analytics_page_daily,
                OriginalBackgroundColor = Color.White,
                IsDataSelected = true,
                Command = new TKCommand(() => {
                    if (SelectedItem != TelemetryAggregationType.Day) {
                        SelectedItem = TelemetryAggregationType.Day;
                        UpdateSelectedItemUi();
                    }
                })
            };

            var parent = new Grid {
                ColumnSpacing = UIConstants.Padding16
            };
            
            // Four equal star columns share the width left after spacing s, so each gets (width -
            // 3s) / 4. For example, 400 wide with spacing 16 gives 88 each.
            parent.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            parent.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            parent.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            parent.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            
            // Left to right the columns are year, month, week and day, all in row 0.
            parent.Children.Add(_yearlyButton, 0, 0);
            parent.Children.Add(_monthlyButton, 1, 0);
            parent.Children.Add(_weeklyButton, 2, 0);
            parent.Children.Add(_dailyButton, 3, 0);

            Content = parent;
        }

        /// <summary>
        /// Each comparison tests a different value, so at most one button is marked. A SelectedItem
        /// that matches none of the four leaves all of them unmarked.
        /// </summary>
        private void UpdateSelectedItemUi()
        {
            _yearlyButton.IsDataSelected = SelectedItem == TelemetryAggregationType.Year;
            _monthlyButton.IsDataSelected = SelectedItem == TelemetryAggregationType.Month;
            _weeklyButton.IsDataSelected = SelectedItem == TelemetryAggregationType.Weekly;
            _dailyButton.IsDataSelected = SelectedItem == TelemetryAggregationType.Day;
        }
    }
}
