/*
 * Builds a scrollable thermostat temperature-settings screen entirely in code and wires every
 * displayed value and every tap to its binding context by property-name strings, so the view never
 * references a view model type directly. The constructor runs SetupUI once, which creates the
 * sections in on-screen order and calls three private factories for rows that repeat with
 * different bindings. Three expandable sections open and close from boolean properties on the
 * binding context. The two-way bindings on the switch, the picker and the segmented control write
 * user choices back to that context. Each string path must match a property of the context,
 * because Xamarin.Forms does not throw on an unresolved path and simply leaves the target at its
 * default.
 */
using Expandable;
using Evdelia.Renderers;
using Xamarin.Forms;
using Zenbeto.ThermoICE.ObjModel;
using JalnoVel.Helpers.BindingConverters;
using JalnoVel.Resources;

namespace JalnoVel.Pages.ThermostatAdvancedSettingsPages
{
    /// <summary>
    /// Holds no fields or state of its own; everything it shows comes from its inherited
    /// BindingContext once a parent or page sets one.
    /// </summary>
    public class SettingsTemperatureView : ContentView
    {
        /// <summary>
        /// The whole view tree is built eagerly here, before any BindingContext exists, and every
        /// binding resolves later when the context arrives.
        /// </summary>
        public SettingsTemperatureView ()
        {
            SetupUI();
        }

        /// <summary>
        /// Creates each control, attaches its bindings, nests the controls into sections and
        /// finally sets Content. The section order in contentStackLayout decides what the user sees
        /// from top to bottom.
        /// </summary>
        void SetupUI ()
        {
            var operatingModeLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding8),
                Text = AppLocalizations.thermostat_advanced_settings_page_temperature_operatin_mode
            };

            var operatingModeDataSwitchView = new CustomViews.DataSwitchView
            {
                Text = AppLocalizations.generic_operating_mode_auto,
                Subtext = AppLocalizations.thermostat_advanced_settings_page_temperature_operatin_mode_subheader
            };
            // The binding is two-way, so flipping the switch writes OperatingModeDataSwitchIsOn
            // back to the context. The same property also drives the start-date section below,
            // which makes the switch show or hide those dates.
            operatingModeDataSwitchView.SetBinding(CustomViews.DataSwitchView.IsSwitchOnProperty, new Binding("OperatingModeDataSwitchIsOn", BindingMode.TwoWay));
            operatingModeDataSwitchView.SetBinding(CustomViews.DataSwitchView.SwitchCommandProperty, new Binding("OperatingModeDataSwitchCommand"));

            // Passes binding paths rather than values. The helper binds the date text to
            // WinterStartDateTime and the row tap to StartDateHeatCommand, so these names must
            // exist on the context.
            var operatingModeHeatDateLayout = CreateDataDateView(
                AppLocalizations.thermostat_advanced_settings_page_temperature_operatin_mode_start_date_heat,
                "WinterStartDateTime", "StartDateHeatCommand");
            var operatingModeCoolDateLayout = CreateDataDateView(
                AppLocalizations.thermostat_advanced_settings_page_temperature_operatin_mode_start_date_cool,
                "SummerStartDateTime", "StartDateCoolCommand");

            // Puts the heat and cool date rows side by side. Each row fills and expands
            // horizontally, so the two share the available width.
            var operatingModeStartDateStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = UIConstants.Padding8,
                Children = { operatingModeHeatDateLayout, operatingModeCoolDateLayout },
            };

            // The DataTemplate closure returns a new wrapper StackLayout each time it runs. That
            // wrapper holds the single operatingModeStartDateStackLayout instance created above,
            // so the date rows are reused rather than rebuilt.
            var operatingModeStartDateExpandableView = new ExpandableView()
            {
                ExpandAnimationEasing = Easing.CubicInOut,
                Orientation = StackOrientation.Vertical,
                SecondaryViewTemplate = new DataTemplate(() =>
                {
                    var operatingModeExpandableStackLayout = new StackLayout()
                    {
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Children = { operatingModeStartDateStackLayout },
                    };

                    return operatingModeExpandableStackLayout;
                })
            };
            // Expansion follows OperatingModeDataSwitchIsOn: when it is true the start dates are
            // revealed, and when it is false they collapse.
            operatingModeStartDateExpandableView.SetBinding(ExpandableView.IsExpandedProperty, "OperatingModeDataSwitchIsOn");

            var controlAlgorithmLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding8),
                Text = AppLocalizations.thermostat_advanced_settings_page_temperature_algorithm_control
            };

            // The heat and cool algorithm rows differ only in icon and binding names. Their text
            // and tap command come from the context, while "edit" is an image source name.
            var heatControlAlgorithmButtonView = new CustomViews.ButtonView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                LeftImageSource = UIConstants.HeatModeIcon,
                RightImageSource = "edit",
            };
            heatControlAlgorithmButtonView.SetBinding(CustomViews.ButtonView.TextProperty, "HeatControlAlgorithmButtonText");
            heatControlAlgorithmButtonView.SetBinding(CustomViews.ButtonView.ButtonTapCommandProperty, "HeatControlAlgorithmButtonCommand");

            var coolControlAlgorithmButtonView = new CustomViews.ButtonView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                LeftImageSource = UIConstants.CoolModeIcon,
                RightImageSource = "edit",
            };
            coolControlAlgorithmButtonView.SetBinding(CustomViews.ButtonView.TextProperty, "CoolControlAlgorithmButtonText");
            coolControlAlgorithmButtonView.SetBinding(CustomViews.ButtonView.ButtonTapCommandProperty, "CoolControlAlgorithmButtonCommand");

            var auxTempSensorLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding8),
                Text = AppLocalizations.thermostat_advanced_settings_page_temperature_aux
            };

            // The picker is typed on AuxTemperatureSensorFunction, so its choices and selected
            // item are values of that enum type.
            var auxPicker = new CustomViews.PickerEnumField<AuxTemperatureSensorFunction>
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = UIConstants.DefaultItemListCellHeight,
            };
            // Two-way, so a picked value is written to AuxSensorSelectedItem, and a change on the
            // context updates the picker.
            auxPicker.SetBinding(CustomViews.PickerEnumField<AuxTemperatureSensorFunction>.SelectedItemProperty, "AuxSensorSelectedItem", BindingMode.TwoWay);
            auxPicker.SetBinding(CustomViews.PickerEnumField<AuxTemperatureSensorFunction>.SelectedItemCommandProperty, "AuxSensorSelectedCommand");

            var auxSensorDescriptionLayout = CreateAuxDescriptionLayout();

            var auxSensorDescriptionExpandableView = new ExpandableView()
            {
                ExpandAnimationEasing = Easing.CubicInOut,
                Orientation = StackOrientation.Vertical,
                SecondaryViewTemplate = new DataTemplate(() =>
                {
                    var auxExpandableStackLayout = new StackLayout()
                    {
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Children = { auxSensorDescriptionLayout },
                    };

                    return auxExpandableStackLayout;
                })
            };
            // Opening the description depends on AuxSensorExpandableIsExpanded, not on the picker
            // itself. The context decides, presumably in response to the selection, whether the
            // extra sensor details appear.
            auxSensorDescriptionExpandableView.SetBinding(ExpandableView.IsExpandedProperty, "AuxSensorExpandableIsExpanded");

            // Spacing 0 keeps the picker and its expandable description visually joined inside one
            // rounded card.
            var auxStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = UIConstants.Padding4,
                Spacing = 0,

                Children = { auxPicker, auxSensorDescriptionExpandableView },
            };

            // Wraps the picker and description in a rounded, tinted card that matches the other
            // list rows.
            var auxExtendedContentView = new ExtendedContentView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                Padding = UIConstants.Padding10,
                Content = auxStackLayout
            };

            var thermoregulationLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding8),
                Text = AppLocalizations.thermostat_advanced_settings_page_thermoregulation_other
            };

            var preActivationActiveLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Text = AppLocalizations.thermostat_advanced_settings_page_temperature_preactivation,
                MaxLines = 2
            };

            // Segment order fixes index 0 as ON and index 1 as OFF. Both labels are upper-cased
            // from the localized on/off strings.
            var preActivationActiveSegmentedControl = new CustomViews.SegmentedControl
            {
                IsSwitchStyle = true,
                Children = new System.Collections.Generic.List<string>
                { AppLocalizations.generic_on.ToUpper(), AppLocalizations.generic_off.ToUpper() }
            };
            // The converter sits between the integer segment index and
            // PreactivationControlSelectedItem. The binding is two-way, so a tapped segment is
            // converted back and written to the context.
            preActivationActiveSegmentedControl.SetBinding(CustomViews.SegmentedControl.SelectedIndexSegmentProperty, new Binding("PreactivationControlSelectedItem", BindingMode.TwoWay, converter: new InverseBoolToIntegerConverter()));
            preActivationActiveSegmentedControl.SetBinding(CustomViews.SegmentedControl.SelectedCommandProperty, new Binding("PreactivationControlSelectedCommand"));

            // Despite its name this is a Grid. The star column gives the label all leftover width,
            // where it can wrap to two lines, and the auto column sizes to the segmented control.
            var preactivationActivationStackLayout = new Grid
            {
                Padding = new Thickness(UIConstants.Padding12, UIConstants.Padding8),
                ColumnSpacing = UIConstants.Padding8,
            };
            preactivationActivationStackLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            preactivationActivationStackLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            preactivationActivationStackLayout.Children.Add(preActivationActiveLabel, 0, 0);
            preactivationActivationStackLayout.Children.Add(preActivationActiveSegmentedControl, 1, 0);

            var preactivationGradientLayout = CreatePreactivationDataLayout(
                AppLocalizations.thermostat_advanced_settings_page_temperature_preactivation_gradient,
                "PreactivationGradientValueText"
            );
            var preactivationIgnitionLayout = CreatePreactivationDataLayout(
                AppLocalizations.thermostat_advanced_settings_page_temperature_preactivation_ignition,
                "PreactivationIgnitionValueText"
            );

            // Reveals the gradient and ignition values under the on/off row. As in the other
            // expandables, the template wraps layouts built once outside it.
            var preactivationDetailsView = new ExpandableView()
            {
                ExpandAnimationEasing = Easing.CubicInOut,
                Orientation = StackOrientation.Vertical,
                Spacing = UIConstants.Padding12,
                SecondaryViewTemplate = new DataTemplate(() =>
                {
                    var preactivationExpandableStackLayout = new StackLayout();

                    // A one-unit-high divider. MultiplyAlpha(0.4) on opaque white gives white at
                    // 40 percent opacity, so the line shows as a faint separator on the card.
                    preactivationExpandableStackLayout.Children.Add(new BoxView()
                    { HeightRequest = 1, BackgroundColor = Color.White.MultiplyAlpha(0.4) });

                    preactivationExpandableStackLayout.Children.Add(preactivationGradientLayout);
                    preactivationExpandableStackLayout.Children.Add(preactivationIgnitionLayout);

                    return preactivationExpandableStackLayout;
                })
            };
            // Whether the details show is driven only by
            // PreactivationDetailsExpandableViewIsExpanded. The segmented control does not toggle
            // it directly.
            preactivationDetailsView.SetBinding(ExpandableView.IsExpandedProperty, "PreactivationDetailsExpandableViewIsExpanded");

            var preactivationStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children = { preactivationActivationStackLayout, preactivationDetailsView }
            };

            // Uses a smaller padding than the aux card because the inner grids already add their
            // own horizontal padding of Padding12.
            var preactivationView = new ExtendedContentView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                Padding = UIConstants.Padding4,
                Content = preactivationStackLayout
            };

            // The header and subheader are fixed localized text. The value, the unit and the tap
            // action are all bound below, so this row has no editing logic of its own.
            var temperatureAdjustValueDataView = new CustomViews.DataEditView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                Text = AppLocalizations.thermostat_advanced_settings_page_temperature_adjust_value_header,
                Subtext = AppLocalizations.thermostat_advanced_settings_page_temperature_adjust_value_subheader,
                FormatText = "0.0",
            };
            // TemperatureAdjustValue supplies the value text and TemperatureMeasureUnitText
            // supplies its unit label. Tapping the row runs TemperatureAdjustValueButtonCommand.
            temperatureAdjustValueDataView.SetBinding(CustomViews.DataEditView.ValueTextProperty, "TemperatureAdjustValue");
            temperatureAdjustValueDataView.SetBinding(CustomViews.DataEditView.DataEntryTapCommandProperty, "TemperatureAdjustValueButtonCommand");
            temperatureAdjustValueDataView.SetBinding(CustomViews.DataEditView.MeasureUnitTextProperty, "TemperatureMeasureUnitText");

            // StartAndExpand keeps the sections packed at the top. Bottom padding without top
            // padding lets the first section label's own 32-unit top margin set the gap above it.
            var contentStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = UIConstants.Padding8,
                Padding = new Thickness(UIConstants.Padding5, 0, UIConstants.Padding5, UIConstants.Padding5),

                Children =
                {
                    operatingModeLabel,
                    operatingModeDataSwitchView,
                    operatingModeStartDateExpandableView,
                    controlAlgorithmLabel,
                    heatControlAlgorithmButtonView,
                    coolControlAlgorithmButtonView,
                    auxTempSensorLabel,
                    auxExtendedContentView,
                    thermoregulationLabel,
                    preactivationView,
                    temperatureAdjustValueDataView
                }
            };

            // Wrapping in a ScrollView lets the long stack of sections scroll on small screens.
            // Its scroll bar is hidden.
            Content = new ScrollView()
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = contentStackLayout,
            };
        }

        /// <summary>
        /// Builds one label-and-value row: a fixed description in the star column and a bound value
        /// in the auto column. For example, the gradient row binds its value label to
        /// "PreactivationGradientValueText".
        /// </summary>
        Grid CreatePreactivationDataLayout(string descriptionText, string bindingValueString)
        {
            var preactivationDescriptionLabel = new Label
            {
                Style = UIConstants.Regular12TextStyle,
                VerticalOptions = LayoutOptions.End,
                Text = descriptionText
            };

            // Has no fixed text. Its text appears only through the binding set on the next line,
            // with the path supplied by the caller.
            var preactivationValueLabel = new Label
            {
                Style = UIConstants.SemiBold16TextStyle,
                HorizontalOptions = LayoutOptions.End,
            };
            preactivationValueLabel.SetBinding(Label.TextProperty, bindingValueString);

            var preactivationDetailsStackLayout = new Grid
            {
                ColumnSpacing = UIConstants.Padding8,
                Padding = new Thickness(UIConstants.Padding12, UIConstants.Padding4)
            };
            preactivationDetailsStackLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            preactivationDetailsStackLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            preactivationDetailsStackLayout.Children.Add(preactivationDescriptionLabel, 0, 0);
            preactivationDetailsStackLayout.Children.Add(preactivationValueLabel, 1, 0);

            return preactivationDetailsStackLayout;
        }

        /// <summary>
        /// Takes no parameters, so its binding names are fixed. It lays out three columns: the
        /// bound description, the bound sensor value, and an edit icon.
        /// </summary>
        ExtendedContentView CreateAuxDescriptionLayout()
        {
            var auxDescriptionLabel = new Label
            {
                Style = UIConstants.Regular12TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding4, 0)
            };
            // Both labels in this row get their text only from the context. With no context set,
            // the row shows just the edit icon.
            auxDescriptionLabel.SetBinding(Label.TextProperty, "AuxDescriptionLabelText");

            var auxSensorValueLabel = new Label
            {
                Style = UIConstants.Bold16TextStyle,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                MaxLines = 3,
            };
            auxSensorValueLabel.SetBinding(Label.TextProperty, "AuxSensorValue");

            var editImageView = new Image
            {
                Source = "edit",
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, UIConstants.Padding4),
            };

            // The 40-unit-wide wrapper gives the 20-unit icon a wider fixed column, so the value
            // column next to it keeps a stable edge.
            var editContentView = new ContentView
            {
                WidthRequest = 40,
                Content = editImageView
            };

            // Column 0 is star and takes leftover width for the description. Columns 1 and 2 are
            // auto and size to the value label, which can reach three lines, and to the icon
            // wrapper.
            var labelsGrid = new Grid()
            {
                ColumnSpacing = UIConstants.Padding8,
                Padding = new Thickness(0, UIConstants.Padding12, 0, 0)
            };
            labelsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            labelsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            labelsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            labelsGrid.Children.Add(auxDescriptionLabel, 0, 0);
            labelsGrid.Children.Add(auxSensorValueLabel, 1, 0);
            labelsGrid.Children.Add(editContentView, 2, 0);

            var labelStackLayout = new ExtendedContentView
            {
                Content = labelsGrid
            };
            // The command sits on the wrapping ExtendedContentView rather than on the icon, so it
            // is bound to the whole row and not only to the edit image.
            labelStackLayout.SetBinding(Evdelia.Renderers.ExtendedContentView.CommandProperty, "AuxSensorEditButtonCommand");

            return labelStackLayout;
        }

        /// <summary>
        /// Builds one tappable date tile: a fixed header over a bound, formatted date, with an edit
        /// icon beside it. The caller supplies the header text and both binding paths.
        /// </summary>
        View CreateDataDateView(string headerLabelText, string dateBindingString, string commandBindingString)
        {
            var itemHeaderLabel = new Label
            {
                Style = UIConstants.Regular12TextStyle,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = headerLabelText
            };

            var itemDataLabel = new Label
            {
                Style = UIConstants.SemiBold14TextStyle,
                HorizontalOptions = LayoutOptions.StartAndExpand,
            };
            // The format "{0:dd MMMM}" gives a two-digit day and the full month name. For example,
            // a DateTime on 5 March shows as "05 March", and no year is displayed.
            itemDataLabel.SetBinding(Label.TextProperty, new Binding(dateBindingString, stringFormat: "{0:dd MMMM}"));

            var editImageView = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Source = "edit",
            };

            var itemHeaderDetailsStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = UIConstants.Padding4,
                Children = { itemHeaderLabel, itemDataLabel }
            };

            var itemStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = UIConstants.Padding6,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,

                Children =
                {
                    itemHeaderDetailsStackLayout,
                    editImageView
                }
            };

            // Fills and expands in both directions so that, placed in the horizontal stack, the
            // two date tiles share the row width at the default list-cell height.
            var extendedContentView = new ExtendedContentView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                HeightRequest = UIConstants.DefaultItemListCellHeight,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = itemStackLayout
            };
            // Binds the tap command of the whole tile to the path the caller passed, such as
            // StartDateHeatCommand for the heat tile.
            extendedContentView.SetBinding(ExtendedContentView.CommandProperty, new Binding(commandBindingString));

            return extendedContentView;
        }
    }
}
