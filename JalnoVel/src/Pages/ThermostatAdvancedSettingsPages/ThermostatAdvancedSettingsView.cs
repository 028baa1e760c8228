/*
 * Builds the first carousel page of the advanced thermostat settings as a vertical list with no
 * scroll bar. Its sections cover hotel mode, the thermoregulation algorithm, temperature and
 * humidity controls, geofencing, lock settings and display/audio and name options. Each
 * interactive control is bound by string property names to values and commands on the view's
 * binding context, and the view keeps no fields of its own. Two-way bindings send selections back
 * to that context, and tap bindings forward user actions as commands. Headers and button captions
 * are fixed localized strings, read once when the view is built.
 */
using Zenbeto.ThermoICE.ObjModel;
using JalnoVel.Helpers.BindingConverters;
using JalnoVel.Helpers.Extensions;
using ValueConverters;
using Xamarin.Forms;
using CustomViews = JalnoVel.CustomViews;

namespace JalnoVel.Pages.ThermostatAdvancedSettingsPages
{
    /// <summary>
    /// Binding paths are plain strings, so renaming a property on the context breaks the link only
    /// at run time, without a compile error.
    /// </summary>
    public class ThermostatAdvancedSettingsView : ContentView
    {
        public ThermostatAdvancedSettingsView()
        {
            SetupUI();
        }

        #region Private

        /// <summary>
        /// Builds each control and attaches its bindings, then assembles the controls in display
        /// order at the end. A control created here but left out of the final StackLayout would
        /// never appear.
        /// </summary>
        private void SetupUI()
        {
            // All section headers share this style and margin (Padding32 on the left, top and
            // right, Padding8 below), which puts extra space above each section and keeps the
            // header close to its control.
            var hotelModeHeaderLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding8),
                Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_hotel_mode
            };

            // Segment index 0 is the disabled caption and index 1 is the enabled caption, so
            // HotelModeControlSelectedIndex has to follow that order.
            var hotelModeSegmentControl = new CustomViews.SegmentedControl
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = new System.Collections.Generic.List<string>
                {
                    JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_hotel_mode_disabled,
                    JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_hotel_mode_enabled
                }
            };

            // The two-way binding both shows the context's index and writes a tapped segment back
            // to it; the command binding is a separate way for the context to react to the
            // selection.
            hotelModeSegmentControl.SetBinding(CustomViews.SegmentedControl.SelectedIndexSegmentProperty, new Binding("HotelModeControlSelectedIndex", mode: BindingMode.TwoWay));
            hotelModeSegmentControl.SetBinding(CustomViews.SegmentedControl.SelectedCommandProperty, new Binding("HotelModeSelectedCommand"));

            // PreSymbolText "±" shows the value as a delta in either direction, and FormatText
            // "0.0" requests one decimal place.
            var hotelSetpointMaxDeltaEditView = new CustomViews.DataEditView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_hotel_mode_setpoint_header,
				Subtext = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_hotel_mode_setpoint_subheader,
                PreSymbolText = "±",
                FormatText = "0.0"
            };

            // HotelSetpointMaxDeltaIsEnabled lets the context switch off the delta field without
            // hiding it.
            hotelSetpointMaxDeltaEditView.SetBinding(VisualElement.IsEnabledProperty, new Binding("HotelSetpointMaxDeltaIsEnabled"));
            hotelSetpointMaxDeltaEditView.SetBinding(CustomViews.DataEditView.ValueTextProperty, new Binding("HotelSetpointMaxDelta"));
            hotelSetpointMaxDeltaEditView.SetBinding(CustomViews.DataEditView.DataEntryTapCommandProperty, new Binding("HotelSetpointMaxDeltaCommand"));
            hotelSetpointMaxDeltaEditView.SetBinding(CustomViews.DataEditView.MeasureUnitTextProperty, new Binding("CurrentUnitMeasure"));
            hotelSetpointMaxDeltaEditView.SetBinding(CustomViews.DataEditView.MeasureUnitTextProperty, new Binding("TemperatureMeasureUnitText"));

            var thermoregulationAlgorithmHeaderLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding8),
                Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_thermoregulation_algorithm,
            };

            // The picker is typed to the ThermoregulationAlgorithm enum, so the value it exchanges
            // with the context is an enum member, not an index.
            var thermoregulationAlgorithmSelectPickerEnumField = new CustomViews.PickerEnumField<ThermoregulationAlgorithm>
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // The two-way binding keeps the picked algorithm and
            // ThermoregulationAlgorithmSelectedItem in step in both directions, apart from the
            // command binding on the next line.
            thermoregulationAlgorithmSelectPickerEnumField.SetBinding(CustomViews.PickerEnumField<ThermoregulationAlgorithm>.SelectedItemProperty, new Binding("ThermoregulationAlgorithmSelectedItem", mode: BindingMode.TwoWay));
            thermoregulationAlgorithmSelectPickerEnumField.SetBinding(CustomViews.PickerEnumField<ThermoregulationAlgorithm>.SelectedItemCommandProperty, new Binding("ThermoregulationAlgorithmSelectedCommand"));

            // Its text comes only from ThermoregulationAlgorithmDescriptionText, so the context
            // decides what is shown for the current algorithm; the zero bottom margin keeps it
            // close to the card's edge.
            var thermoregulationAlgorithmDescriptionLabel = new Label
            {
                Style = UIConstants.Regular12TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(UIConstants.Padding4, UIConstants.Padding4, UIConstants.Padding4, 0)
            };

            thermoregulationAlgorithmDescriptionLabel.SetBinding(Label.TextProperty, new Binding("ThermoregulationAlgorithmDescriptionText"));

            var thermoregulationAlgorithmStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                Padding = UIConstants.Padding4,
                Children =
                {
                    thermoregulationAlgorithmSelectPickerEnumField,
                    thermoregulationAlgorithmDescriptionLabel
                }
            };

            // The picker and its description are wrapped in one ExtendedContentView so they share
            // a rounded card in the list-item colour; the StackLayout inside has no corner radius
            // of its own.
            var thermoregulationAlgorithmExtendedStack = new Evdelia.Renderers.ExtendedContentView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                Padding = UIConstants.Padding10,
                Content = thermoregulationAlgorithmStack
            };

            var thermoregulationControlHeaderLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding8),
                Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_thermoregulation_controls,
            };

            var temperatureControlButton = new CustomViews.ButtonView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_thermoregulation_temperature_control,
                RightImageSource = "settings"
            };

            // A tap runs TemperatureControlButtonCommand on the context; the button has no handler
            // of its own.
            temperatureControlButton.SetBinding(CustomViews.ButtonView.ButtonTapCommandProperty, new Binding("TemperatureControlButtonCommand"));

            // Fills horizontally so it spans the full width of the AbsoluteLayout it shares with
            // the notice label.
            var humidityControlButton = new CustomViews.ButtonView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_thermoregulation_umidity_control,
                RightImageSource = "settings"
            };

            humidityControlButton.SetBinding(CustomViews.ButtonView.ButtonTapCommandProperty, new Binding("HumidityControlButtonCommand"));
            // The button's visibility follows HumidityControlButtonIsVisible. The notice label
            // below binds the same flag through InverseBoolConverter, so true shows only the
            // button and false shows only the notice.
            humidityControlButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("HumidityControlButtonIsVisible"));

            // Bounds (0, 0, 1, 1) with AbsoluteLayoutFlags.All are read as proportions, so the
            // button fills the whole AbsoluteLayout, whose height is fixed further down.
            AbsoluteLayout.SetLayoutBounds(humidityControlButton, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(humidityControlButton, AbsoluteLayoutFlags.All);

            // This notice takes the humidity button's place. Its side margins are one and a half
            // times Padding32, and its text sits at the bottom of a box one list cell high.
            var humidityControlUnsupportedFeatreInfoLabel = new Label
            {
                Style = UIConstants.Italic12TextStyle,
                HeightRequest = UIConstants.DefaultItemListCellHeight,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.End,
                Margin = new Thickness(UIConstants.Padding32 * 1.5, 0),
                Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_thermoregulation_umidity_control_disabled_alert
            };

            // InverseBoolConverter flips the flag, so this label is visible exactly when the
            // button is hidden.
            humidityControlUnsupportedFeatreInfoLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HumidityControlButtonIsVisible", converter: new InverseBoolConverter()));

            // Only the position is proportional: (0, 0) pins the label to the top-left corner, and
            // AutoSize lets it measure its own width and height.
            AbsoluteLayout.SetLayoutBounds(humidityControlUnsupportedFeatreInfoLabel, new Rectangle(0, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(humidityControlUnsupportedFeatreInfoLabel, AbsoluteLayoutFlags.PositionProportional);

            // HeightRequest gives this layout one list-cell height, which the proportionally sized
            // button fills. Both children occupy the same area, and only one is visible at a time.
            var humidityControlStack = new AbsoluteLayout
            {
                Children =
                {
                    humidityControlButton,
                    humidityControlUnsupportedFeatreInfoLabel
                },
                HeightRequest = UIConstants.DefaultItemListCellHeight
            };

            var geofencingHeaderLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding8),
                Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_geofencing_title,
            };

            var geofencingButton = new CustomViews.ButtonView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_geofencing_button,
                RightImageSource = "geofencing"
            };

            // A tap runs GeofencingButtonCommand on the context.
            geofencingButton.SetBinding(CustomViews.ButtonView.ButtonTapCommandProperty, new Binding("GeofencingButtonCommand"));

            var lockSettingHeaderLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding8),
                Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_thermoregulation_lock_settings,
            };

            // Segments are listed as Locked, BaseParametersUnlocked and Unlocked, each captioned
            // with its display text from EnumExtensions. Their positions are the indexes the
            // control reports.
            var lockSettingsSegmentControl = new CustomViews.SegmentedControl
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = new System.Collections.Generic.List<string>
                {
                    EnumExtensions<LockSettingsValue>.GetDisplayValue(LockSettingsValue.Locked),
                    EnumExtensions<LockSettingsValue>.GetDisplayValue(LockSettingsValue.BaseParametersUnlocked),
                    EnumExtensions<LockSettingsValue>.GetDisplayValue(LockSettingsValue.Unlocked)
                }
            };

            // LockSettingIsEnabled lets the context disable the whole lock selector.
            lockSettingsSegmentControl.SetBinding(VisualElement.IsEnabledProperty, new Binding("LockSettingIsEnabled"));
			// IntEnumConverter converts between the segment index and LockSettingsSelectedItem, so
			// each index stands for a LockSettingsValue. Reordering the segments above changes
			// which value a tap stores.
			lockSettingsSegmentControl.SetBinding(CustomViews.SegmentedControl.SelectedIndexSegmentProperty, new Binding("LockSettingsSelectedItem", mode: BindingMode.TwoWay, converter: new IntEnumConverter()));
			lockSettingsSegmentControl.SetBinding(CustomViews.SegmentedControl.SelectedCommandProperty, new Binding("LockSettingsCommand"));

            var audioSettingsHeaderLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding8),
                Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_thermoregulation_other,
            };

            var displayAndAudioButton = new CustomViews.ButtonView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_thermoregulation_display_audio,
                RightImageSource = "settings"
            };

            // A tap runs DisplayAndAudioButtonCommand on the context.
            displayAndAudioButton.SetBinding(CustomViews.ButtonView.ButtonTapCommandProperty, new Binding("DisplayAndAudioButtonCommand"));

            var editThermostatNameButton = new CustomViews.ButtonView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                Text = JalnoVel.Resources.AppLocalizations.thermostat_advanced_settings_page_thermoregulation_edit_thermostat_name,
                RightImageSource = "edit"
            };

            // A tap runs EditThermostatNameButtonCommand on the context.
            editThermostatNameButton.SetBinding(CustomViews.ButtonView.ButtonTapCommandProperty, new Binding("EditThermostatNameButtonCommand"));

            // The scroll view hides its vertical bar, and its single StackLayout lays out the
            // sections in this order with Padding8 between them. The humidity slot holds the
            // AbsoluteLayout, not the button, so the button and its notice share that one place.
            Content = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Spacing = UIConstants.Padding8,
                    Padding = new Thickness(UIConstants.Padding5, 0, UIConstants.Padding5, UIConstants.Padding5),
                    Children =
                    {
                        hotelModeHeaderLabel,
                        hotelModeSegmentControl,
                        hotelSetpointMaxDeltaEditView,
                        thermoregulationAlgorithmHeaderLabel,
                        thermoregulationAlgorithmExtendedStack,
                        thermoregulationControlHeaderLabel,
                        temperatureControlButton,
                        humidityControlStack,
                        geofencingHeaderLabel,
                        geofencingButton,
                        lockSettingHeaderLabel,
                        lockSettingsSegmentControl,
                        audioSettingsHeaderLabel,
                        displayAndAudioButton,
                        editThermostatNameButton
                    }
                }
            };
        }
        #endregion
    }
}
