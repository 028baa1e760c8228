/*
 * Builds a scrollable form for adding a user: a title, an email entry, a two-option role selector,
 * and then either a thermostat picker list or an admin notice. Bindings without an explicit source
 * resolve against the view's BindingContext. That model must therefore expose NewUserEmail,
 * NewUserRoleSelected, IsUserBaseRoleSelected, AllThermostatsList and AllThermostatsListHeight.
 * The constructor builds the layout first, which creates the cell template. Only afterwards, when
 * the BindingContext becomes an InstallationSettingsPageModel, is the template's tap command bound
 * to that model.
 */
using System.Collections.Generic;
using JalnoVel.Pages.Cells;
using JalnoVel.PageModels.InstallationSettingsPageModels; 
using JalnoVel.CustomViews;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Xamarin.Forms;
using ValueConverters;

namespace JalnoVel.Pages.InstallationSettingsPages
{
    public class AddNewUserView : CommonBaseView
    {
        /// <summary>
        /// Kept as a field so OnBindingContextChanged can attach the tap command once the model is
        /// known; it is assigned in SetupUI, which the constructor runs first.
        /// </summary>
        private DataTemplate _thermostatCellTemplate;
        public AddNewUserView()
        {
            SetupUI();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A BindingContext of any other type, including null, leaves the cells' tap command
            // unbound.
            if (BindingContext is InstallationSettingsPageModel parentModel)
            {
                // Each generated cell gets its thermostat item as BindingContext, so this binding
                // names the parent model as its source; without that, the command path would be
                // looked up on the item.
                _thermostatCellTemplate.SetBinding(SearchThermostatCell.CellTapCommandProperty, new Binding("AddUserThermostatCellTapCommand", source: parentModel));
            }
        }

        private void SetupUI()
        {
            Label titleLabel = new Label {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, UIConstants.Padding16, 0, 0),
                Text = AppLocalizations.installation_settings_page_add_user_header
            };
            
            var emailEntry = CreateValidableEntry("NewUserEmail", "", Keyboard.Email, new List<Behavior>{GetEmailBehaviour()});
            emailEntry.Margin = new Thickness(UIConstants.Padding32, 0);
            
            // Segment order sets the index: 0 is the base role and 1 is the admin role.
            SegmentedControl entryModeSegment = new SegmentedControl()
            {
               Margin = new Thickness(UIConstants.Padding32,0),
               Children = new List<string>() { AppLocalizations.userrole_base , AppLocalizations.userrole_admin}
            };
            // TwoWay, so tapping a segment writes its index back to NewUserRoleSelected, and a
            // change in the model moves the selection.
            entryModeSegment.SetBinding(SegmentedControl.SelectedIndexSegmentProperty, new Binding("NewUserRoleSelected", BindingMode.TwoWay));

            Label thermostatSelectionHeaderLabel = new Label {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding16, UIConstants.Padding32, 0),
                Text = AppLocalizations.installation_settings_page_add_user_select_thermostats
            };

            // Cells show only the name and are selectable, so picking thermostats is handled
            // through the cell and its tap command rather than through the list's own selection.
            _thermostatCellTemplate = new DataTemplate(() => new SearchThermostatCell { ThermostatStyle = SearchThermostatCell.Style.JustName, IsSelectable = true});
            ExtendedListView thermostatsList = new ExtendedListView(ListViewCachingStrategy.RecycleElement) {
                ItemTemplate = _thermostatCellTemplate,
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.Start
            };
            thermostatsList.SetBinding(ListView.ItemsSourceProperty, new Binding("AllThermostatsList"));
            // The list's height comes from the model instead of from the measured size of its
            // rows.
            thermostatsList.SetBinding(ExtendedListView.HeightRequestProperty, new Binding("AllThermostatsListHeight"));
            // Clearing SelectedItem as soon as it is set keeps the list from holding its own
            // highlighted selection.
            thermostatsList.ItemSelected += (sender, e) => {
                ((ListView)sender).SelectedItem = null;
            };

            var allThermostatsFrame = new ExtendedContentView {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                VerticalOptions = LayoutOptions.Start,
                Content = thermostatsList,

            };


            var thermostatSelectionStackLayout = new StackLayout() {
                Orientation = StackOrientation.Vertical,
                Spacing = UIConstants.Padding16,
                Margin = new Thickness(0, UIConstants.Padding8, 0, 0)
            };
            thermostatSelectionStackLayout.Children.Add(thermostatSelectionHeaderLabel);
            thermostatSelectionStackLayout.Children.Add(allThermostatsFrame);
            // Shown only while the base role is chosen; the admin notice below binds to the
            // inverse of the same flag, so exactly one of the two is visible.
            thermostatSelectionStackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsUserBaseRoleSelected"));
            
            Label adminSelectedHeaderLabel = new Label {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding24, UIConstants.Padding32, 0),
                Text =AppLocalizations.installation_settings_page_add_user_admin
            };
            adminSelectedHeaderLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsUserBaseRoleSelected", converter: new InverseBoolConverter()));
            
            StackLayout content = new StackLayout {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(UIConstants.Padding5, 0, UIConstants.Padding5, UIConstants.Padding32),
                Spacing = UIConstants.Padding16
                
            };
            content.Children.Add(titleLabel);
            content.Children.Add(emailEntry);
            content.Children.Add(entryModeSegment);
            content.Children.Add(thermostatSelectionStackLayout);
            content.Children.Add(adminSelectedHeaderLabel);
            
            // The whole form scrolls as one unit, with the scroll bar hidden.
            Content = new ScrollView{
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = content
                };
        }
    }
}
