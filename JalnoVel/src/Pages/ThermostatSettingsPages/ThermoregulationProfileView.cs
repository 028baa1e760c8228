/*
 * Builds the thermoregulation profile editor inside a vertical scroll view. A day selector and a
 * profile bar share one rounded card, an add-interval button sits below it, and a second rounded
 * card holds the interval list. The whole tree is rebuilt on every binding context change, and
 * each binding resolves by property name against that context. When the context is a
 * ThermostatSettingsPageModel, a subscription to its intervals-list visibility subject fades the
 * list card in or out. That subscription is replaced on each change, so this view keeps at most
 * one.
 */
using System;
using JalnoVel.Helpers.Extensions;
using JalnoVel.PageModels.ThermostatSettingsPageModels;
using Evdelia.Renderers;
using Xamarin.Forms;
using JalnoVel.CustomViews;
using JalnoVel.Resources;

namespace JalnoVel.Pages.ThermostatSettingsPages
{
    public class ThermoregulationProfileView : CommonBaseView
    {
        /// <summary>
        /// SetupUI reassigns this card on every call, and the fade callback reads the field when
        /// each value arrives, so it animates the card built most recently.
        /// </summary>
        ExtendedContentView _intervalsListViewWrapper;
        /// <summary>
        /// Stays null while the context is not a ThermostatSettingsPageModel.
        /// </summary>
        IDisposable _intervalsListViewWrapperVisibilitySubscription;

        /// <summary>
        /// Builds nothing, so Content stays unset until a binding context arrives.
        /// </summary>
        public ThermoregulationProfileView()
        {
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The old subscription is disposed before the rebuild, so values from a previous model
            // no longer fade the new card.
            _intervalsListViewWrapperVisibilitySubscription?.Dispose();
            _intervalsListViewWrapperVisibilitySubscription = null;
            // The callback animates the card that SetupUI assigns, so SetupUI must run before the
            // subscription can deliver its first value.
            SetupUI();
            if (BindingContext is ThermostatSettingsPageModel pageModel) {
                // Values pass through ThrottleFirst on the default scheduler, with a window of
                // half of ShortAnimationTime; for example, 300 gives 150 ms.
                _intervalsListViewWrapperVisibilitySubscription = pageModel.GetIntervalsListViewWrapperVisibilitySubject()
                         .ThrottleFirst(
                             TimeSpan.FromMilliseconds(UIConstants.ShortAnimationTime / 2f),
                             System.Reactive.Concurrency.Scheduler.Default)
                         .Subscribe(async intervalsListViewWrapperVisibility => {
                             // True fades to full opacity and false to fully transparent, over
                             // ShortAnimationTime. Only opacity changes, so a hidden card still
                             // takes up its layout space.
                             await _intervalsListViewWrapper.FadeTo(intervalsListViewWrapperVisibility ? 1 : 0, UIConstants.ShortAnimationTime);
                         });
            }
        }

        void SetupUI()
		{
            WeekDaySelectionView selectDaysInWeekSelectorView = new WeekDaySelectionView() {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                SelectedDayWeek = DayOfWeek.Monday,
            };
            // The binding is two-way, so a day picked here is written back to
            // ThermoregulationProfileSelectedDay. Monday holds only until the binding resolves.
            selectDaysInWeekSelectorView.SetBinding(WeekDaySelectionView.SelectedDayWeekProperty, nameof(ThermostatSettingsPageModel.ThermoregulationProfileSelectedDay), BindingMode.TwoWay);

            DayThermoregulationProfileBar dayProfileBar = new DayThermoregulationProfileBar();
            // The bar takes its unit, intervals and season from three separate model properties.
            dayProfileBar.SetBinding(DayThermoregulationProfileBar.TemperatureUnitMeasureProperty, nameof(ThermostatSettingsPageModel.ThermoregulationProfileTemperatureUnitMeasure));
            dayProfileBar.SetBinding(DayThermoregulationProfileBar.ThermoregulationProfileIntervalsProperty, nameof(ThermostatSettingsPageModel.ThermoregulationProfileIntervals));
            dayProfileBar.SetBinding(DayThermoregulationProfileBar.ThermoregulationProfileSeasonProperty, nameof(ThermostatSettingsPageModel.ThermoregulationProfileSeason));

            ExtendedContentView selectOptionsView = new ExtendedContentView() {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                Padding = UIConstants.Padding16,
                Content = new StackLayout {
                    Orientation = StackOrientation.Vertical,
                    Spacing = (double) UIConstants.Padding16,
                    Children = {
                        selectDaysInWeekSelectorView,
                        dayProfileBar
                    }
                }
            };

            ButtonView addIntervalButton = new ButtonView() {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                Text = AppLocalizations.thermostat_settings_page_add_interval,
                Margin = new Thickness(0, UIConstants.Padding8, 0, 0)
            };

            addIntervalButton.SetBinding(ButtonView.ButtonTapCommandProperty, nameof(ThermostatSettingsPageModel.AddIntervalButtonCommand));
            // Only administrators see the add-interval button.
            addIntervalButton.SetBinding(VisualElement.IsVisibleProperty, nameof(ThermostatSettingsPageModel.CurrentUserIsAdministrator));

            // The list scrolls by itself only on Android. On other platforms it relies on the
            // outer ScrollView and on its bound height.
            ExtendedListView intervalsListView = new ExtendedListView(ListViewCachingStrategy.RetainElement) {
                VerticalOptions = LayoutOptions.Start,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.Transparent,
                ScrollingEnabled = Device.RuntimePlatform.Equals(Device.Android)
            };
            intervalsListView.SetBinding(Xamarin.Forms.ItemsView<Xamarin.Forms.Cell>.ItemTemplateProperty, nameof(ThermostatSettingsPageModel.IntervalCellTemplate));
            // These bindings use string literals rather than nameof, so renaming
            // TimetablesIntervalsListHeight or TimetablesIntervals on the model is not caught at
            // compile time.
            intervalsListView.SetBinding(Xamarin.Forms.VisualElement.HeightRequestProperty, "TimetablesIntervalsListHeight");
            intervalsListView.SetBinding(Xamarin.Forms.ItemsView<Xamarin.Forms.Cell>.ItemsSourceProperty, "TimetablesIntervals");
            // Selection is cleared as soon as it is made, so no row stays highlighted.
            intervalsListView.ItemSelected += (sender, e) => {
                ((ListView)sender).SelectedItem = null;
            };

            _intervalsListViewWrapper = new ExtendedContentView() {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                Content = intervalsListView
            };

            StackLayout profileContainerStack = new StackLayout() {
                Orientation = StackOrientation.Vertical,
                Spacing = UIConstants.Padding8,
                Children = {
                        selectOptionsView,
                        addIntervalButton,
                        _intervalsListViewWrapper
                    }
            };

            // The two-argument Thickness gives Padding8 on the left and right and Padding16 on the
            // top and bottom.
            Content = new ScrollView() {
                Padding = new Thickness(UIConstants.Padding8, UIConstants.Padding16),
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Content = profileContainerStack
            };
        }
	
   }
}
