/*
 * Builds a scrolling settings form for a thermostat's display and audio options: temperature unit,
 * backlight, proximity sensor, standby display and buzzer. Each control binds by path to a
 * property and a command of the binding context. The view keeps no state of its own: the bound
 * object holds the values, and its commands react to changes. Centered section labels split the
 * controls into four groups in a fixed vertical order.
 */
using System.Collections.Generic;
using Expandable;
using JalnoVel.CustomViews;
using JalnoVel.Helpers.BindingConverters;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static JalnoVel.Resources.AppLocalizations;

namespace JalnoVel.Pages.ThermostatAdvancedSettingsPages
{
    /// <summary>
    /// All layout is built once in the constructor; nothing is rebuilt when the binding context
    /// changes.
    /// </summary>
    public class SettingsDisplayAudioView : CommonBaseView
    {
        public SettingsDisplayAudioView()
        {
            SetupUI();
        }

        private void SetupUI()
        {
            var measureUnitsLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32,
                    UIConstants.Padding8),
                Text = thermostat_advanced_settings_page_display_audio_measure_unit
            };

            // The segment index follows the order of Children: 0 is Celsius, 1 is Fahrenheit.
            var measureUnits = new SegmentedControl
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = new List<string>
                {
                    unit_measure_celsius,
                    unit_measure_fahrenheit
                }
            };
            // TwoWay, so a tap writes back through IntEnumConverter. The segment index is
            // converted to and from TemperatureUnitMeasureSelected. The command binding alongside
            // lets the bound object react to the selection.
            measureUnits.SetBinding(SegmentedControl.SelectedIndexSegmentProperty,
                new Binding("TemperatureUnitMeasureSelected", BindingMode.TwoWay, new IntEnumConverter()));
            measureUnits.SetBinding(SegmentedControl.SelectedCommandProperty,
                new Binding("TemperatureUnitMeasureSelectedCommand"));

            var displayLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32,
                    UIConstants.Padding8),
                Text = thermostat_advanced_settings_page_display_audio_display
            };

            // The "%" unit text goes next to the value. The value is not bound TwoWay; a change
            // starts from the tap command bound to BacklightButtonCommand.
            var backlightDataEdit = new DataEditView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                Text = thermostat_advanced_settings_page_display_audio_backlight,
                MeasureUnitText = "%",
            };
            backlightDataEdit.SetBinding(DataEditView.ValueTextProperty,
                new Binding("BacklightValue"));
            backlightDataEdit.SetBinding(DataEditView.DataEntryTapCommandProperty,
                new Binding("BacklightButtonCommand"));

            var proximitySensorSwitch = new DataSwitchView
            {
                Text = thermostat_advanced_settings_page_display_audio_proximity_header,
                Subtext = thermostat_advanced_settings_page_display_audio_proximity_subheader
            };
            // TwoWay keeps the switch and ProximitySensorIsOn in step both ways.
            // ProximitySensorChangedCommand is bound separately so the change can be acted on.
            proximitySensorSwitch.SetBinding(DataSwitchView.IsSwitchOnProperty,
                new Binding("ProximitySensorIsOn", BindingMode.TwoWay));
            proximitySensorSwitch.SetBinding(DataSwitchView.SwitchCommandProperty,
                new Binding("ProximitySensorChangedCommand"));

            var standbyLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32,
                    UIConstants.Padding8),
                Text = thermostat_advanced_settings_page_display_audio_standby,
            };

            var displayOffSwitch = new DataSwitchView
            {
                Text = thermostat_advanced_settings_page_display_audio_standby_energy_saving_header,
                Subtext = thermostat_advanced_settings_page_display_audio_standby_energy_saving_subheader
            };
            // Same pattern as the proximity switch: the state is bound TwoWay, and the change goes
            // to its own command.
            displayOffSwitch.SetBinding(DataSwitchView.IsSwitchOnProperty,
                new Binding("DisplayOffInStandby", BindingMode.TwoWay));
            displayOffSwitch.SetBinding(DataSwitchView.SwitchCommandProperty,
                new Binding("DisplayOffChangedCommand"));

            // The segment order gives the index: 0 is the first option string, 1 the second.
            var alternateDisplay = new SegmentedControl
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = new List<string>
                {
                    thermostat_advanced_settings_page_display_audio_standby_alternate_display_last,
                    thermostat_advanced_settings_page_display_audio_standby_alternate_display_circular
                }
            };
            // No converter here, so StandbyAlternateDisplaySelected is used directly as the
            // segment index.
            alternateDisplay.SetBinding(SegmentedControl.SelectedIndexSegmentProperty,
                new Binding("StandbyAlternateDisplaySelected", BindingMode.TwoWay));
            alternateDisplay.SetBinding(SegmentedControl.SelectedCommandProperty,
                new Binding("StandbyAlternateDisplaySelectedCommand"));

            var audioLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32,
                    UIConstants.Padding8),
                Text = thermostat_advanced_settings_page_display_audio_audio
            };

            var audioSwitch = new DataSwitchView
            {
                Text = thermostat_advanced_settings_page_display_audio_audio_buzzer_header,
                Subtext = thermostat_advanced_settings_page_display_audio_audio_buzzer_subheader
            };
            // Same TwoWay-plus-command pattern for the buzzer switch.
            audioSwitch.SetBinding(DataSwitchView.IsSwitchOnProperty,
                new Binding("AudioIsOn", BindingMode.TwoWay));
            audioSwitch.SetBinding(DataSwitchView.SwitchCommandProperty,
                new Binding("AudioChangedCommand"));

            // Children appear in this order from top to bottom. Spacing separates the items, and
            // each section label adds its own larger top margin.
            var masterLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                Spacing = UIConstants.Padding8,
                Padding = new Thickness(UIConstants.Padding5, 0, UIConstants.Padding5, UIConstants.Padding5),
                Children =
                {
                    measureUnitsLabel,
                    measureUnits,
                    displayLabel,
                    backlightDataEdit,
                    proximitySensorSwitch,
                    standbyLabel,
                    displayOffSwitch,
                    alternateDisplay,
                    audioLabel,
                    audioSwitch
                }
            };
            // The scroll view keeps the form usable when it is taller than the screen; the scroll
            // bar is hidden.
            Content = new ScrollView {VerticalScrollBarVisibility = ScrollBarVisibility.Never, Content = masterLayout};
        }
    }
}
