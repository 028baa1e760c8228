/*
 * Builds a read-only-in-code geofencing settings screen for a thermostat: every value the user
 * sees or changes comes from bindings to properties and commands on the view's binding context.
 * The constructor assembles, in one pass, labels, two segmented controls, two tappable action
 * rows, a device switch and a device list, all stacked vertically inside a scroll view. User input
 * flows back through two-way bindings (selected segment indexes, switch state) and through bound
 * commands (segment selection, action rows, switch), so the binding context must expose every
 * named property for the controls to show data.
 */
using System;
using System.Collections.Generic;
using JalnoVel.CustomViews;
using JalnoVel.Helpers.BindingConverters;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.Pages.ThermostatAdvancedSettingsPages
{
    public class ThermostatGeofencingView : CommonBaseView
    {
        /// <summary>
        /// All layout is built here once; the bindings resolve whenever a binding context is
        /// assigned, so the context may be set before or after construction.
        /// </summary>
        public ThermostatGeofencingView()
        {
            SetupUI();
        }

        private void SetupUI()
        {
            Label enableLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding8),
                Text = AppLocalizations.thermostat_advanced_settings_page_geofencing_activation
            };

            // Segment positions are significant: index 0, 1 and 2 are what the two-way binding
            // below passes through IntEnumConverter, so reordering these strings changes which
            // value the model receives.
            SegmentedControl enableSwitch = new SegmentedControl
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = new List<string>
                {
                    AppLocalizations.geofencingenabling_disabled,
                    AppLocalizations.geofencingenabling_administrationonly,
                    AppLocalizations.geofencingenabling_allusers
                }
            };
            // TwoWay lets a user tap write the new index back and lets a model change move the
            // highlighted segment; the separate command binding gives the model a hook that runs
            // on selection.
            enableSwitch.SetBinding(SegmentedControl.SelectedIndexSegmentProperty, new Binding("GeofencingEnablingSelected", BindingMode.TwoWay, new IntEnumConverter()));
            enableSwitch.SetBinding(SegmentedControl.SelectedCommandProperty, new Binding("GeofencingEnablingSelectedCommand"));

            // The value column is hidden, so the row shows only its fixed title plus a subtext
            // bound to the model's current action string; tapping the row runs the bound command.
            DataEditView enterHomeDataEdit = new DataEditView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                Text = AppLocalizations.thermostat_advanced_settings_page_geofencing_enter_home_action,
                ValueIsVisible = false
            };
            enterHomeDataEdit.SetBinding(DataEditView.SubtextProperty, new Binding("EnterHomeActionStringValue"));
            enterHomeDataEdit.SetBinding(DataEditView.DataEntryTapCommandProperty, new Binding("EnterHomeActionCommand"));

            DataEditView exitHomeDataEdit = new DataEditView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                Text = AppLocalizations.thermostat_advanced_settings_page_geofencing_exit_home_action,
                ValueIsVisible = false
            };
            exitHomeDataEdit.SetBinding(DataEditView.SubtextProperty, new Binding("ExitHomeActionStringValue"));
            exitHomeDataEdit.SetBinding(DataEditView.DataEntryTapCommandProperty, new Binding("ExitHomeActionCommand"));

            Label notificationLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding8),
                Text = AppLocalizations.thermostat_advanced_settings_page_geofencing_push_notification
            };

            // Two segments, so the bound index is 0 for the first string and 1 for the second.
            SegmentedControl pushNotificationSwitch = new SegmentedControl
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = new List<string>
                {
                    AppLocalizations.geofencingpushnotificationenabling_allow,
                    AppLocalizations.geofencingpushnotificationenabling_deny
                }
            };
            // Unlike the enabling control there is no command binding here, so the model learns of
            // a change only through this two-way index binding.
            pushNotificationSwitch.SetBinding(SegmentedControl.SelectedIndexSegmentProperty,
                new Binding("GeofencingPushNotificationEnabling", BindingMode.TwoWay, new IntEnumConverter()));

            Label currentDeviceDescription = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding20, UIConstants.Padding32, UIConstants.Padding20),
                Text = AppLocalizations.thermostat_advanced_settings_page_geofencing_description
            };

            DataSwitchView enableCurrentDeviceSwitch = new DataSwitchView
            {
                Text = AppLocalizations.thermostat_advanced_settings_page_geofencing_enabling_device_header,
                Subtext = AppLocalizations.thermostat_advanced_settings_page_geofencing_enabling_device_subheader
            };
            // Switch state is two-way, while the tap also runs a bound command; IsEnabled is bound
            // to its own property so the model can lock the switch without changing its state.
            enableCurrentDeviceSwitch.SetBinding(DataSwitchView.IsSwitchOnProperty, new Binding("EnablingCurrentDevice", BindingMode.TwoWay));
            enableCurrentDeviceSwitch.SetBinding(DataSwitchView.SwitchCommandProperty, new Binding("EnablingCurrentDeviceCommand"));
            enableCurrentDeviceSwitch.SetBinding(IsEnabledProperty, new Binding("EnablingCurrentDeviceIsEnabled"));

            // No static Text is set; the header comes entirely from the DevicesListHeaderText
            // binding.
            Label devicesListLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding8)
            };
            devicesListLabel.SetBinding(Label.TextProperty, new Binding("DevicesListHeaderText"));

            // RecycleElement reuses row views, so the bound item template must fully refresh a row
            // from its item. The list scrolls by itself only on Android; elsewhere it depends on
            // the outer scroll view and the bound height.
            ExtendedListView enabledDevicesList = new ExtendedListView(ListViewCachingStrategy.RecycleElement)
            {
                VerticalOptions = LayoutOptions.Start,
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                ScrollingEnabled = Device.RuntimePlatform.Equals(Device.Android)
            };
            enabledDevicesList.SetBinding(ListView.ItemTemplateProperty, new Binding("GeofencingEnabledDeviceDataTemplate"));
            enabledDevicesList.SetBinding(ListView.ItemsSourceProperty, new Binding("GeofencingEnabledDevices"));
            // The height comes from the model because the list sits inside a vertical stack within
            // a scroll view and is not sized here from its rows.
            enabledDevicesList.SetBinding(HeightRequestProperty, new Binding("GeofencingDevicesListHeight"));
            // Clearing the selection right away keeps rows from staying highlighted and lets the
            // same row raise ItemSelected again on its next tap.
            enabledDevicesList.ItemSelected += (sender, e) =>
            {
                ((ListView) sender).SelectedItem = null;
            };

            // Wrapping the list gives it the rounded, tinted background that the action rows
            // share.
            var enabledDevicesListContainer = new ExtendedContentView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                VerticalOptions = LayoutOptions.Start,
                Content = enabledDevicesList
            };

            // Children order is the on-screen top-to-bottom order; the top padding of zero starts
            // the content directly under the first label's own margin.
            StackLayout pageContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                Spacing = UIConstants.Padding8,
                Padding = new Thickness(UIConstants.Padding5, 0, UIConstants.Padding5, UIConstants.Padding5),
                Children =
                {
                    enableLabel,
                    enableSwitch,
                    enterHomeDataEdit,
                    exitHomeDataEdit,
                    notificationLabel,
                    pushNotificationSwitch,
                    currentDeviceDescription,
                    enableCurrentDeviceSwitch,
                    devicesListLabel,
                    enabledDevicesListContainer
                }
            };

            // The whole stack scrolls as one unit, with its vertical scroll bar hidden.
            Content = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = pageContent
            };
        }
    }
}
