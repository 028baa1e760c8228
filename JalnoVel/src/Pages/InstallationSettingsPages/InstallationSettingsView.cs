/*
 * Builds the root installation settings screen: a scrolling column with a title, buttons for
 * geofencing, renaming and adding a user, a list of users and a remove installation button. Each
 * button's tap command and the list's items, height and caption are bound to names on the binding
 * context. After an InstallationSettingsPageModel arrives, OnBindingContextChanged points the user
 * cell template at that page model, so every cell can reach the page-level tap command and current
 * installation.
 */
using System;
using JalnoVel.Pages.Cells;
using JalnoVel.PageModels.InstallationSettingsPageModels;
using JalnoVel.CustomViews;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.Pages.InstallationSettingsPages
{
    public class InstallationSettingsView : ContentView
    {
        /// <summary>
        /// Created in SetupUI and kept so OnBindingContextChanged can add page-model bindings to
        /// the template after construction.
        /// </summary>
        private DataTemplate _userCellTemplate;

        public InstallationSettingsView()
        {
            SetupUI();
        }

        /// <summary>
        /// The constructor has already created _userCellTemplate, so the template is non-null
        /// whenever this runs.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is InstallationSettingsPageModel pageModel)
            {
                // Each UserCell's own binding context is its list item, so the explicit pageModel
                // source is what lets the cell bind to page model members instead of item members.
                _userCellTemplate.SetBinding(UserCell.MenuTapCommandProperty, "UserCellTapCommand", BindingMode.OneWay, null, null, pageModel);
                _userCellTemplate.SetBinding(UserCell.CurrentInstallationProperty, "Installation", BindingMode.OneWay, null, null, pageModel);
            }
        }

        private void SetupUI()
        {
            var settingsUserListLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Text = AppLocalizations.settings_page_installation_settings_title,
                Margin = new Thickness(0, UIConstants.Padding16, 0, 0),
                HorizontalTextAlignment = TextAlignment.Center
            };


            // Tapping invokes the bound GeofencingCommand. That command lives on the page model
            // and is expected to move the carousel to the geofencing screen.
            var settingsGeofencingButton = new ButtonView
            {
                Text = AppLocalizations.installation_settings_page_geofencing_title,
                RightImageSource = "geofencing",
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
            };
            settingsGeofencingButton.SetBinding(ButtonView.ButtonTapCommandProperty, "GeofencingCommand");

            var settingsEditInstallationNameButton = new ButtonView
            {
                Text = AppLocalizations.installation_settings_page_settings_edit_name,
                RightImageSource = "edit_small",
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
            };
            settingsEditInstallationNameButton.SetBinding(ButtonView.ButtonTapCommandProperty, "EditInstallationNameCommand");

            var settingsAddUserButton = new ButtonView
            {
                Text = AppLocalizations.installation_settings_page_settings_add_user,
                RightImageSource = "add_user",
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
            };
            settingsAddUserButton.SetBinding(ButtonView.ButtonTapCommandProperty, "AddUserButtonCommand");

            var settingsRemoveInstallationButton = new ButtonView
            {
                Text = AppLocalizations.installation_settings_page_settings_remove_installation,
                RightImageSource = "delete",
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                Margin = new Thickness(0, UIConstants.Padding24)
            };
            settingsRemoveInstallationButton.SetBinding(ButtonView.ButtonTapCommandProperty, "RemoveInstallationCommand");

            var userListLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, UIConstants.Padding16, 0, UIConstants.Padding4)
            };
            userListLabel.SetBinding(Label.TextProperty, "UserListLabel");

            // Every user row is created with its complete layout visible.
            _userCellTemplate = new DataTemplate(() => new UserCell { CompleteLayoutIsVisibile = true });

            // RetainElement keeps one cell per item. Scrolling inside the list is on only for
            // Android, and the list's height comes from UserListHeight so the outer ScrollView can
            // lay it out in full.
            var userList = new ExtendedListView(ListViewCachingStrategy.RetainElement)
            {
                VerticalOptions = LayoutOptions.Start,
                ItemTemplate = _userCellTemplate,
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                ScrollingEnabled = Device.RuntimePlatform.Equals("Android") ? true : false
            };

            // Items come from UserList on the binding context, and the row height follows
            // UserListHeight.
            userList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "UserList");
            userList.SetBinding(VisualElement.HeightRequestProperty, "UserListHeight");

            // Clearing the selection right away leaves no row highlighted and lets the same row
            // raise ItemSelected again on its next tap.
            userList.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };

            var userListPanel = new ExtendedContentView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                VerticalOptions = LayoutOptions.Start,
                Content = userList
            };

            var userListStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = UIConstants.Padding8,

                Children =
                {
                    userListLabel,
                    userListPanel
                }
            };

            // Child order sets the screen order from top to bottom. The remove button comes last
            // with a vertical margin of Padding24 that sets it apart from the list.
            var userListStackContainer = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = UIConstants.Padding8,
                Padding = new Thickness(UIConstants.Padding5, 0),

                Children =
                {
                    settingsUserListLabel,
                    settingsGeofencingButton,
                    settingsEditInstallationNameButton,
                    settingsAddUserButton,
                    userListStack,
                    settingsRemoveInstallationButton
                }
            };

            // The whole column scrolls as one unit, with the vertical scroll bar hidden.
            Content = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = userListStackContainer
            };
        }
    }
}
