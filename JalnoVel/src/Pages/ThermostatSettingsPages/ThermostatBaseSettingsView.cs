/*
 * Builds the main thermostat settings screen as one vertical scroll view. It holds a setpoint
 * section with a fixed-height settings list, winter and summer profile buttons, and a section of
 * other actions. Each button forwards taps to a command bound by name on the binding context.
 * Several items show or hide according to CurrentUserIsAdministrator. On iOS the layout is built
 * on the main thread about half a second after construction; on other platforms the constructor
 * builds it directly.
 */
using System.Threading.Tasks;
using System;
using JalnoVel.CustomViews;
using JalnoVel.Models.Enum;
using JalnoVel.Pages.Cells;
using JalnoVel.PageModels.ThermostatSettingsPageModels;
using Evdelia.Renderers;
using Xamarin.Forms;
using JalnoVel.Resources;

namespace JalnoVel.Pages.ThermostatSettingsPages
{
	public class ThermostatBaseSettingsView : CommonBaseView
	{
        /// <summary>
        /// On iOS, Content is not assigned until at least 500 ms after construction, so reading the
        /// view's children before then finds nothing.
        /// </summary>
        public ThermostatBaseSettingsView()
		{
            if (Device.RuntimePlatform.Equals(Device.iOS))
            {
                // The delay runs on a thread-pool task. BeginInvokeOnMainThread then moves
                // construction back to the main thread, where Xamarin.Forms views are created and
                // attached.
                Task.Run(async () => {
                    await Task.Delay(500);
                    Device.BeginInvokeOnMainThread(SetupUI);
                });
            }
            else {
                SetupUI();
            }
		}

        void SetupUI() {
            Label ripetitionLabel = new Label {
                Style = UIConstants.Regular14TextStyle,
                Text = AppLocalizations.thermostat_settings_page_setpoint_header,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, UIConstants.Padding32, 0, UIConstants.Padding16)
            };

            // The setpoint header and the settings card below it are shown only to administrators.
            ripetitionLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(ThermostatSettingsPageModel.CurrentUserIsAdministrator));
            // This fixed SettingCell template is the list's template until the binding to
            // SettingCellDataTemplate resolves and replaces it.
            DataTemplate settingCellTemplateSelector = new DataTemplate(typeof(SettingCell));

            // The height is DefaultItemListCellHeight times the number of SettingType values, and
            // rows are fixed at that same height; for example, 4 values with a 50-unit row give
            // 200. The sizing assumes one row per SettingType value, so any extra items in
            // Settings depend on the list's own scrolling, which is enabled only on Android.
            ExtendedListView settingsCollectionView = new ExtendedListView(ListViewCachingStrategy.RetainElement)
            {
                VerticalOptions = LayoutOptions.Start,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                ItemTemplate = settingCellTemplateSelector,
                HeightRequest = UIConstants.DefaultItemListCellHeight * Enum.GetValues(typeof(SettingType)).Length,
                HasUnevenRows = false,
                RowHeight = UIConstants.DefaultItemListCellHeight,
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.Transparent,
                ScrollingEnabled = Device.RuntimePlatform.Equals(Device.Android)
            };
            // ItemsSource and ItemTemplate both come from the binding context, so the list stays
            // empty until a ThermostatSettingsPageModel-shaped context is set.
            settingsCollectionView.SetBinding(Xamarin.Forms.ItemsView<Xamarin.Forms.Cell>.ItemsSourceProperty, nameof(ThermostatSettingsPageModel.Settings));
            settingsCollectionView.SetBinding(Xamarin.Forms.ItemsView<Xamarin.Forms.Cell>.ItemTemplateProperty, nameof(ThermostatSettingsPageModel.SettingCellDataTemplate));

            ExtendedContentView settingsCollectionViewWrapper = new ExtendedContentView() {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                VerticalOptions = LayoutOptions.Start,
                Content = settingsCollectionView
            };

			// This binding hides the whole rounded card for non-administrators, not only the list
			// inside it.
			settingsCollectionViewWrapper.SetBinding(VisualElement.IsVisibleProperty, nameof(ThermostatSettingsPageModel.CurrentUserIsAdministrator));
			Label thermoregulationProfilesLabel = new Label
			{
				Style = UIConstants.Regular14TextStyle,
				Text = AppLocalizations.thermostat_settings_page_thermoregulation_profiles_header,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				Margin = new Thickness(0, UIConstants.Padding32, 0, UIConstants.Padding16)
			};

			// The winter and summer buttons have no visibility binding, so every user sees them.
			// They differ only in icon, text and bound command.
			ButtonView winterProfileButton = new ButtonView
			{
				LeftImageSource = UIConstants.HeatModeIcon,
				RightImageSource = "edit",
				Text = AppLocalizations.thermoregulation_profile_winter,
				BackgroundColor = UIConstants.ModalListViewItemBackgroundColor
			};
			winterProfileButton.SetBinding(ButtonView.ButtonTapCommandProperty, nameof(ThermostatSettingsPageModel.WinterProfileButtonCommand));

			ButtonView summerProfileButton = new ButtonView
			{
				LeftImageSource = UIConstants.CoolModeIcon,
				RightImageSource = "edit",
				Text = AppLocalizations.thermoregulation_profile_summer,
				BackgroundColor = UIConstants.ModalListViewItemBackgroundColor
			};
			summerProfileButton.SetBinding(ButtonView.ButtonTapCommandProperty, nameof(ThermostatSettingsPageModel.SummerProfileButtonCommand));

			// The other-actions header uses smaller margins than the two section headers above it,
			// Padding24 on top and Padding8 below.
			Label otherSectionLabel = new Label
			{
				Style = UIConstants.Regular14TextStyle,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				Margin = new Thickness(0, UIConstants.Padding24, 0, UIConstants.Padding8),
				Text = AppLocalizations.thermostat_settings_page_other_section_header
			};

			ButtonView showAnalyticsButton = new ButtonView
			{
				RightImageSource = "analytics",
				Text = AppLocalizations.thermostat_settings_page_show_analytics,
				BackgroundColor = UIConstants.ModalListViewItemBackgroundColor
			};
			showAnalyticsButton.SetBinding(ButtonView.ButtonTapCommandProperty, nameof(ThermostatSettingsPageModel.ShowAnalyticsButtonCommand));

			ButtonView advancedSettingsButton = new ButtonView
			{
				RightImageSource = "settings",
				Text = AppLocalizations.thermostat_settings_page_advanced_settings,
				BackgroundColor = UIConstants.ModalListViewItemBackgroundColor
			};
			advancedSettingsButton.SetBinding(ButtonView.ButtonTapCommandProperty, nameof(ThermostatSettingsPageModel.AdvancedSettingsButtonCommand));
			// Advanced settings is shown only to administrators. The geofencing button below binds
			// the same flag through InverseBoolConverter.
			advancedSettingsButton.SetBinding(VisualElement.IsVisibleProperty, nameof(ThermostatSettingsPageModel.CurrentUserIsAdministrator));

			ButtonView enduserGeofencingButton = new ButtonView
			{
				RightImageSource = "geofencing",
				Text = AppLocalizations.thermostat_advanced_settings_page_geofencing_button,
				BackgroundColor = UIConstants.ModalListViewItemBackgroundColor
			};
			enduserGeofencingButton.SetBinding(ButtonView.ButtonTapCommandProperty, nameof(ThermostatSettingsPageModel.EnduserGeofencingButtonCommand));
			enduserGeofencingButton.SetBinding(VisualElement.IsVisibleProperty, nameof(ThermostatSettingsPageModel.CurrentUserIsAdministrator), converter: new ValueConverters.InverseBoolConverter());

			// The info and remove-thermostat buttons have no visibility binding, so they appear
			// for every user.
			ButtonView infoThermostatButton = new ButtonView
			{
				BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
				Text = AppLocalizations.thermostat_advanced_settings_page_info_thermostat_title,
				RightImageSource = "info"
			};
			infoThermostatButton.SetBinding(ButtonView.ButtonTapCommandProperty, nameof(ThermostatSettingsPageModel.InfoThermostatButtonCommand));

			ButtonView removeThermostatButton = new ButtonView
			{
				RightImageSource = "delete",
				Text = AppLocalizations.thermostat_settings_page_remove_thermostat,
				BackgroundColor = UIConstants.ModalListViewItemBackgroundColor
			};
			removeThermostatButton.SetBinding(ButtonView.ButtonTapCommandProperty, nameof(ThermostatSettingsPageModel.RemoveThermostatButtonCommand));

			// The order of Children sets the top-to-bottom order on screen: the setpoint section,
			// the profiles, then the other actions.
			StackLayout container = new StackLayout()
			{
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness(UIConstants.Padding5, 0, UIConstants.Padding5, UIConstants.Padding5),
				Children = {
                        ripetitionLabel,
                        settingsCollectionViewWrapper,
                        thermoregulationProfilesLabel,
                        winterProfileButton,
                        summerProfileButton,
						otherSectionLabel,
						showAnalyticsButton,
						advancedSettingsButton,
						enduserGeofencingButton,
						infoThermostatButton,
						removeThermostatButton
                    }
			}; 

			// The outer ScrollView scrolls the whole stack vertically. On platforms where the
			// settings list's own scrolling is off, it is the only thing that scrolls.
			Content = new ScrollView
			{
				VerticalScrollBarVisibility = ScrollBarVisibility.Never,
				VerticalOptions = LayoutOptions.StartAndExpand,
				Content = container
			};
        }
	}
}
