/*
 * Builds the humidity part of the thermostat advanced settings. Under two section captions it
 * stacks a regulation-mode segmented selector, an expandable pair of threshold and hysteresis
 * editors, and a humidity sensor adjustment editor. Each control reaches the binding context only
 * through named property and command bindings, so the view keeps no humidity state of its own.
 * Values are shown through ValueText bindings, and taps on each DataEditView are forwarded as
 * commands to the binding context.
 */
using Expandable;
using JalnoVel.CustomViews;
using JalnoVel.Helpers.BindingConverters;
using Xamarin.Forms;
using static JalnoVel.Resources.AppLocalizations;

namespace JalnoVel.Pages.ThermostatAdvancedSettingsPages
{
    public class SettingsHumidityView : CommonBaseView
    {
        public SettingsHumidityView()
        {
            SetupUI();
        }

        private void SetupUI()
        {
            var humidityLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32,
                    UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding8),
                Text = thermostat_advanced_settings_page_thermoregulation_umidity_control,
            };

            // The order of these strings sets the segment indices: disabled is 0, humidification
            // is 1 and dehumidification is 2. That index is what the binding below carries, so
            // reordering the list changes which mode a given bound value selects.
            var humidityRegulationModeSegmentedControl = new SegmentedControl
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = new System.Collections.Generic.List<string>
                {
                    humidityregulationmode_disabled,
                    humidityregulationmode_humidification,
                    humidityregulationmode_dehumidification
                }
            };
            // TwoWay lets a segment the user picks flow back to HumidityRegulationModeSelected,
            // and lets a change to that property reselect the segment. IntEnumConverter sits
            // between the segment index and the property's value in both directions.
            humidityRegulationModeSegmentedControl.SetBinding(SegmentedControl.SelectedIndexSegmentProperty,
                new Binding("HumidityRegulationModeSelected", BindingMode.TwoWay, new IntEnumConverter()));
            // Besides the index binding, the control's command is bound to
            // HumidityRegulationModeSelectedCommand so the binding context can react to a
            // selection.
            humidityRegulationModeSegmentedControl.SetBinding(SegmentedControl.SelectedCommandProperty,
                new Binding("HumidityRegulationModeSelectedCommand"));

            // Only the displayed value text and the tap command are bound; the caption and the
            // percent unit are fixed here.
            var humidityThresholdDataEdit = new DataEditView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                Text = thermostat_advanced_settings_page_humidity_humidity_threshold,
                MeasureUnitText = "%"
            };
            humidityThresholdDataEdit.SetBinding(DataEditView.ValueTextProperty,
                new Binding("HumidityThresholdValue"));
            humidityThresholdDataEdit.SetBinding(DataEditView.DataEntryTapCommandProperty,
                new Binding("HumidityThresholdButtonCommand"));

            // Built the same way as the threshold editor above, but reads
            // HumidityThresholdHysteresisValue and sends taps to its own command.
            var humidityThresholdHysteresisDataEdit = new DataEditView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                Text = thermostat_advanced_settings_page_humidity_humidity_threshold_hysteresis,
                MeasureUnitText = "%"
            };
            humidityThresholdHysteresisDataEdit.SetBinding(DataEditView.ValueTextProperty,
                new Binding("HumidityThresholdHysteresisValue"));
            humidityThresholdHysteresisDataEdit.SetBinding(DataEditView.DataEntryTapCommandProperty,
                new Binding("HumidityThresholdHysteresisButtonCommand"));

            // The template lambda captures the two editors created above. Each time it runs, it
            // puts those same instances, not new ones, inside a fresh pair of stack layouts.
            var humidityThresholdExpandable = new ExpandableView
            {
                ExpandAnimationEasing = Easing.CubicInOut,
                SecondaryViewTemplate = new DataTemplate(() =>
                {
                    var humidityThresholdEditAndHysteresisStackLayout = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Children =
                        {
                            new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                VerticalOptions = LayoutOptions.Start,
                                Spacing = UIConstants.Padding8,
                                Children =
                                {
                                    humidityThresholdDataEdit,
                                    humidityThresholdHysteresisDataEdit
                                }
                            }
                        }
                    };
                    return humidityThresholdEditAndHysteresisStackLayout;
                })
            };
            // Whether the threshold editors are shown follows HumidityThresholdIsExpanded on the
            // binding context; opening and closing use cubic in-out easing.
            humidityThresholdExpandable.SetBinding(ExpandableView.IsExpandedProperty,
                new Binding(@"HumidityThresholdIsExpanded"));

            // Same style and margins as the first caption, so both section headers line up and get
            // the same spacing above them.
            var humidityOtherLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32,
                    UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding8),
                Text = thermostat_advanced_settings_page_humidity_other,
            };

            // Unlike the two threshold editors, this one also sets Subtext as a second line under
            // its caption.
            var humidityAdjustValueDataEdit = new DataEditView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                Text = thermostat_advanced_settings_page_humidity_humidity_sensor,
                Subtext = thermostat_advanced_settings_page_humidity_humidity_adjust_value,
                MeasureUnitText = "%"
            };
            humidityAdjustValueDataEdit.SetBinding(DataEditView.ValueTextProperty,
                new Binding("HumidityAdjustValue"));
            humidityAdjustValueDataEdit.SetBinding(DataEditView.DataEntryTapCommandProperty,
                new Binding("HumidityAdjustValueButtonCommand"));

            // The children appear from top to bottom in list order. The zero top padding leaves
            // the space at the top to the first caption's Padding32 margin.
            var masterLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                Spacing = UIConstants.Padding8,
                Padding = new Thickness(UIConstants.Padding5,
                    0, UIConstants.Padding5, UIConstants.Padding5),
                Children =
                {
                    humidityLabel,
                    humidityRegulationModeSegmentedControl,
                    humidityThresholdExpandable,
                    humidityOtherLabel,
                    humidityAdjustValueDataEdit,
                }
            };
            Content = masterLayout;
        }
    }
}
