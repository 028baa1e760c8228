/*
 * Builds the screen that lists all thermostats for selection, with remove all and select all
 * buttons above the list. The list items, height and caption are bound to names on the binding
 * context. Once an InstallationSettingsPageModel is set, the cell template is bound to that page
 * model's selected thermostat collection and tap command, so each cell can show and toggle its own
 * selection.
 */
using JalnoVel.CustomViews;
using JalnoVel.Pages.Cells;
using JalnoVel.PageModels.InstallationSettingsPageModels;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.Pages.InstallationSettingsPages
{
    public class ThermostatUserListView : ContentView
    {
        /// <summary>
        /// Kept from SetupUI so the page-model bindings can be added to it when the binding context
        /// arrives.
        /// </summary>
        private DataTemplate _thermostatCellTemplate;

        public ThermostatUserListView()
        {
            SetupUI();
        }

        /// <summary>
        /// Without these template bindings, cells would get neither the selected set nor a tap
        /// command, because their own context is only the thermostat item.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is InstallationSettingsPageModel pageModel)
            {
                // Binding to pageModel as the source hands every cell the same selection
                // collection. A cell can then compare its item against that collection to draw its
                // selected state.
                _thermostatCellTemplate.SetBinding(SearchThermostatCell.UserInstallationSelectedThermostatsProperty, "UserInstallationSelectedThermostats", BindingMode.OneWay, null, null, pageModel);
                _thermostatCellTemplate.SetBinding(SearchThermostatCell.CellTapCommandProperty, "UserThermostatSelectedCommand", BindingMode.OneWay, null, null, pageModel);
            }
        }

        private void SetupUI()
        {
            #region - ThermostatListLabel -

            var thermostatListLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, UIConstants.Padding16, 0, 0),
                HorizontalTextAlignment = TextAlignment.Center
            };
            // The caption text comes from UserThermostatsListLabel on the binding context.
            thermostatListLabel.SetBinding(Label.TextProperty, "UserThermostatsListLabel");

            #endregion

            #region - 2 Buttons - 

            var settingsDeletePairingButton = new ButtonView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = AppLocalizations.installation_settings_page_thermostat_list_remove_all,
                RightImageSource = "cancel_thin",
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
            };
            settingsDeletePairingButton.SetBinding(ButtonView.ButtonTapCommandProperty, "RemoveAllThermostatButtonCommand");

            var settingsSelectAllPairingButton = new ButtonView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = AppLocalizations.installation_settings_page_thermostat_list_select_all,
                RightImageSource = "done_thin",
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
            };
            settingsSelectAllPairingButton.SetBinding(ButtonView.ButtonTapCommandProperty, "SelectAllThermostatButtonCommand");

            // Both buttons use FillAndExpand in a horizontal stack, so they share the row width.
            var removeAllButtonsGrid = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = UIConstants.Padding8,
                Children =
                {
                    settingsDeletePairingButton,
                    settingsSelectAllPairingButton
                }
            };

            #endregion

            #region - Thermostat list -

            // Cells show only the thermostat name and can be selected.
            _thermostatCellTemplate = new DataTemplate(() => new SearchThermostatCell { ThermostatStyle = SearchThermostatCell.Style.JustName, IsSelectable = true });

            // RecycleElement reuses cell instances across items, so a cell's state must come from
            // its bindings rather than from values set once at creation.
            var thermostatsList = new ExtendedListView(ListViewCachingStrategy.RecycleElement)
            {
                VerticalOptions = LayoutOptions.Start,
                ItemTemplate = _thermostatCellTemplate,
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            };

            // The list height is bound to AllThermostatsListHeight so that the outer ScrollView,
            // not the list, handles scrolling through a long list.
            thermostatsList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "AllThermostatsList");
            thermostatsList.SetBinding(VisualElement.HeightRequestProperty, "AllThermostatsListHeight");

            // Clears the selection at once, so selection is shown only through the bound selected
            // set and not by list highlighting.
            thermostatsList.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };

            var thermostatsListPanel = new ExtendedContentView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                VerticalOptions = LayoutOptions.Start,
                Content = thermostatsList
            };

            #endregion

            // Caption, button row and list are stacked in that order, with Padding5 of horizontal
            // padding.
            var thermostatListStackContainer = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(UIConstants.Padding5, 0),

                Children =
                {
                    thermostatListLabel,
                    removeAllButtonsGrid,
                    thermostatsListPanel
                }
            };

            Content = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = thermostatListStackContainer
            };
        }
    }
}
