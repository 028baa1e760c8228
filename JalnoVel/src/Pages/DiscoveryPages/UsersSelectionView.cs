/*
 * Builds the user selection step of discovery for a DiscoveryPageModel. It shows a heading made of
 * formatted spans, a list of UserCell rows, and an administration label below the list. When that
 * model becomes the binding context, four cell properties are bound to it with the model as
 * explicit source, because each cell's own context is its user item. The heading's FormattedString
 * is shared between two places. SetupUI creates its first span, and each context change trims the
 * string back to that span and appends the thermostat name.
 */
using System;
using JalnoVel.CustomViews;
using JalnoVel.Pages.Cells;
using JalnoVel.PageModels.DiscoveryPageModels;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.Pages.DiscoveryPages
{
    public class UsersSelectionView : ContentView
    {
        #region Properties and Views

        /// <summary>
        /// Span 0 is the static localized label from SetupUI; any span from index 1 onward belongs
        /// to OnBindingContextChanged and is replaced there.
        /// </summary>
        private FormattedString _selectUsersFormattedString;

        /// <summary>
        /// Kept as a field so OnBindingContextChanged can add model-sourced bindings after SetupUI
        /// has made it the list's ItemTemplate.
        /// </summary>
        private DataTemplate _userCellTemplate;

        #endregion

        #region Constructors

        public UsersSelectionView()
        {
            SetupUI();
        }

        #endregion

        #region Overriden

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A null context or one of another type leaves the template bindings and the heading
            // untouched.
            var model = BindingContext as DiscoveryPageModel;
            if (model != null)
            {
                // Bind UserCell properties
                _userCellTemplate.SetBinding(UserCell.IsSelectableProperty, new Binding(
                    nameof(model.UserCellIsSelectable),
                    source: model));
                _userCellTemplate.SetBinding(UserCell.CompleteLayoutIsVisibleProperty, new Binding(
                    nameof(model.UserCellCompleteLayoutIsVisible),
                    source: model));
                _userCellTemplate.SetBinding(UserCell.CellTapCommandProperty, new Binding(
                    nameof(model.SelectedUserCommand),
                    source: model));
                _userCellTemplate.SetBinding(UserCell.CurrentInstallationProperty, new Binding(
                    nameof(model.SelectedInstallation),
                    source: model));

                // Drops every span after the first so repeated context changes do not pile up
                // names. For example, [label, " Old"] becomes [label], then [label, " New"].
                while (_selectUsersFormattedString.Spans.Count > 1)
                    _selectUsersFormattedString.Spans.RemoveAt(1);

                // The name is read once, not bound, so a later change to ThermostatNameEntryText
                // shows only after another context change. The leading space separates it from the
                // label.
                _selectUsersFormattedString.Spans.Add(new Span
                {
                    Text = $" {model.ThermostatNameEntryText}",
                    Style = UIConstants.Bold14TextStyle,
                });
            }
        }

        #endregion

        #region Private methods

        private void SetupUI()
        {
            _selectUsersFormattedString = new FormattedString();

            _selectUsersFormattedString.Spans.Add(new Span()
            {
                Text = AppLocalizations.discovery_page_users_selection_label,
                Style = UIConstants.Regular14TextStyle,
            }); ;

            var userSelectionLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, 0),
                FormattedText = _selectUsersFormattedString,
            };

            // With RecycleElement, cells are reused across items, so all cell state must come from
            // bindings. Scrolling is enabled only when the platform is Android.
            _userCellTemplate = new DataTemplate(typeof(UserCell));

            // Users list view
            var usersListView = new ExtendedListView(ListViewCachingStrategy.RecycleElement)
            {
                ItemTemplate = _userCellTemplate,
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent,
                CornerRadius = UIConstants.DefaultCornerRadius,
                SeparatorVisibility = SeparatorVisibility.None,
                ScrollingEnabled = Device.RuntimePlatform.Equals("Android"),
            };

            // The height follows the model's UsersListHeight instead of the rows, so the outer
            // ScrollView handles scrolling when the rows exceed it.
            usersListView.SetBinding(
                ListView.ItemsSourceProperty,
                new Binding(nameof(DiscoveryPageModel.Users)));
            usersListView.SetBinding(
                VisualElement.HeightRequestProperty,
                new Binding(nameof(DiscoveryPageModel.UsersListHeight)));

            // Disable change selected item since it is not required in this case
            usersListView.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };


            // Users list view frame
            var extendedContentView = new ExtendedContentView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                VerticalOptions = LayoutOptions.Start,
                Content = usersListView,
            };

            // Its text is bound below to AdministrationUsersLabelText, so it is empty until the
            // model supplies a value.
            var administrationUsersLabel = new Label
            {
                Style = UIConstants.Regular12TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = UIConstants.FontSize32,
            };

            administrationUsersLabel.SetBinding(
                Label.TextProperty,
                new Binding(nameof(DiscoveryPageModel.AdministrationUsersLabelText)));

            // The list frame and the administration label are stacked with no spacing, so they
            // scroll together as one block.
            var administrationView = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                Children = { extendedContentView, administrationUsersLabel }
            };

            var usersScrollList = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.Start,
                Content = administrationView,
            };

            var grid = new Grid
            {
                RowSpacing = UIConstants.Padding8,
                Padding = new Thickness(UIConstants.Padding5, 0),
            };

            // This is the same 12:88 star split as the other selection panels: the heading sits in
            // the small top row and the scrolling content in the rest.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.12, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.88, GridUnitType.Star) });

            grid.Children.Add(userSelectionLabel, 0, 0);
            grid.Children.Add(usersScrollList, 0, 1);

            Content = grid;
        }

        #endregion
    }
}
