/*
 * Builds the control-algorithm panel of the thermostat advanced settings. It stacks a title, a
 * two-segment on/off or PI picker, and the editors for the chosen algorithm's parameters. Every
 * value, tap command and visibility flag comes through name-based bindings to the view model in
 * BindingContext. The picker is bound two-way, so a tap writes the choice back to the view model.
 * The single flag AlgorithmParamsOnOffHysteresisIsVisible then decides whether the hysteresis
 * editor or the grouped PI editors fill the third grid row.
 */
using System.Collections.Generic;
using JalnoVel.CustomViews;
using JalnoVel.Helpers.BindingConverters;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.Pages.ThermostatAdvancedSettingsPages
{
    public class ControlAlgorithmView : CommonBaseView
    {
        public ControlAlgorithmView()
        {
            SetupUI();
        }

        /// <summary>
        /// Runs once from the constructor, and all controls stay local. After this runs, the view
        /// is only updated by bindings, so any new data must come through a bound view-model
        /// property rather than a field here.
        /// </summary>
        void SetupUI()
        {
            Label algorithmParamsTitleText = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding8),
            };
            // The title text is bound rather than fixed, so the view model decides the wording.
            algorithmParamsTitleText.SetBinding(Label.TextProperty, new Binding("AlgorithmParamsTitleText"));



            // Segment index 0 is on/off and 1 is PI, taken from the order of this list. Reordering
            // the list changes which algorithm each bound index means.
            SegmentedControl pageControl = new SegmentedControl
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = new List<string> { AppLocalizations.controlalgoritm_onoff, AppLocalizations.controlalgoritm_pi },

            };
            // The two-way mode lets a segment tap update AlgorithmParamsAlgoSelected, and
            // IntEnumConverter sits between the control's index and the view-model value.
            pageControl.SetBinding(SegmentedControl.SelectedIndexSegmentProperty, new Binding("AlgorithmParamsAlgoSelected", BindingMode.TwoWay, converter: new IntEnumConverter()));
            pageControl.SetBinding(SegmentedControl.SelectedCommandProperty, new Binding("AlgorithmParamsAlgoSelectedCommand"));

            DataEditView hysteresisView = new DataEditView
            {
                Text = AppLocalizations.thermostat_advanced_settings_page_control_algorithm_hysteresis,
            };
            hysteresisView.SetBinding(DataEditView.ValueTextProperty, new Binding("HysteresisTemperatureValue"));
            hysteresisView.SetBinding(DataEditView.DataEntryTapCommandProperty, new Binding("HysteresisTemperatureDataEditCommand"));
            // This visibility flag is shared with groupView below, which reads it through an
            // inverting converter.
            hysteresisView.SetBinding(VisualElement.IsVisibleProperty, new Binding("AlgorithmParamsOnOffHysteresisIsVisible"));
            // The temperature-related editors take their unit from the view model, while the time
            // editors below carry a fixed unit.
            hysteresisView.SetBinding(DataEditView.MeasureUnitTextProperty, new Binding("TemperatureMeasureUnitText"));

            DataEditView bandwidthView = new DataEditView
            {
                BackgroundColor = Color.Transparent,
                Text = AppLocalizations.thermostat_advanced_settings_page_control_algorithm_bandwidth,
            };
            bandwidthView.SetBinding(DataEditView.ValueTextProperty, new Binding("BandwidthTemperatureValue"));
            bandwidthView.SetBinding(DataEditView.DataEntryTapCommandProperty, new Binding("BandwidthDataEditCommand"));
            bandwidthView.SetBinding(DataEditView.MeasureUnitTextProperty, new Binding("TemperatureMeasureUnitText"));

            // The "min" unit is a literal string here, not a localized resource like the field
            // labels.
            DataEditView integrationTimeView = new DataEditView
            {
                BackgroundColor = Color.Transparent,
                Text = AppLocalizations.thermostat_advanced_settings_page_control_algorithm_integration_time,
                MeasureUnitText = "min",
            };
            integrationTimeView.SetBinding(DataEditView.ValueTextProperty, new Binding("IntegrationValue"));
            integrationTimeView.SetBinding(DataEditView.DataEntryTapCommandProperty, new Binding("IntegrationDataEditCommand"));

            DataEditView cycleTimeView = new DataEditView
            {
                BackgroundColor = Color.Transparent,
                Text = AppLocalizations.thermostat_advanced_settings_page_control_algorithm_cycle_time,
                MeasureUnitText = "min",
            };
            cycleTimeView.SetBinding(DataEditView.ValueTextProperty, new Binding("CycleTimeValue"));
            cycleTimeView.SetBinding(DataEditView.DataEntryTapCommandProperty, new Binding("CycleTimeDataEditCommand"));

            // The three PI editors are stacked with no spacing, separated by 1-unit lines of 40%
            // white inset by Padding4 on both sides.
            StackLayout PIParameters = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children = {bandwidthView,
                            new BoxView
                            {
                                BackgroundColor = Color.White.MultiplyAlpha(0.4),
                                Margin = new Thickness(UIConstants.Padding4, 0),
                                HeightRequest = 1,
                            },
                            integrationTimeView,
                            new BoxView
                            {
                                BackgroundColor = Color.White.MultiplyAlpha(0.4),
                                Margin = new Thickness(UIConstants.Padding4, 0),
                                HeightRequest = 1,
                            },
                            cycleTimeView}
            };

            ExtendedContentView groupView = new ExtendedContentView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                Content = PIParameters,
            };
            // This is the same flag as hysteresisView, passed through InverseBoolConverter. When
            // the flag is true, the hysteresis editor is shown; when it is false, this PI group
            // takes the cell instead.
            groupView.SetBinding(VisualElement.IsVisibleProperty, new Binding("AlgorithmParamsOnOffHysteresisIsVisible", converter: new ValueConverters.InverseBoolConverter()));


            Grid mainLayout = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                RowSpacing = UIConstants.Padding8,
                Padding = new Thickness(UIConstants.Padding5, 0, UIConstants.Padding5, UIConstants.Padding5),
            };

            // Three Auto rows size to the title, the picker and the editor area. The RowSpacing of
            // Padding8 goes between them.
            mainLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            mainLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            mainLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

            mainLayout.Children.Add(algorithmParamsTitleText, 0, 0);
            mainLayout.Children.Add(pageControl, 0, 1);
            // groupView and hysteresisView share row 2, column 0. Only their bound visibility
            // keeps one from drawing over the other.
            mainLayout.Children.Add(groupView, 0, 2);
            mainLayout.Children.Add(hysteresisView, 0, 2);

            Content = mainLayout;
        }
    }
}
