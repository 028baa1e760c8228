/*
 * Builds the thermostat-search step of discovery: a search field on top and, below it, a
 * scrollable column. The column holds a "configure new thermostat" button, the list of thermostats
 * that can be added (or a not-found message in its place) and a loader. Under those come a
 * heading, a second list of thermostats already in installations and a bound explanatory text.
 * Every value binds by property name to a DiscoveryPageModel expected as BindingContext, and the
 * search text binds two-way so typing flows back to the model. The template for addable
 * thermostats is created in SetupUI during construction and gets its tap command in
 * OnBindingContextChanged, while the already-associated list uses its own template with no tap
 * command.
 */
using System;
using System.Drawing;
using System.Windows.Input;
using JalnoVel.CustomViews;
using JalnoVel.PageModels.DiscoveryPageModels;
using JalnoVel.Pages.Cells;
using JalnoVel.Resources;
using Evdelia.Renderers;
using ValueConverters;
using Xamarin.Forms;

namespace JalnoVel.Pages.DiscoveryPages
{
    public class SearchThermostatsView : ContentView
    {
        /// <summary>
        /// Template for addable thermostats, kept as a field so OnBindingContextChanged can add the
        /// tap-command binding to it after construction.
        /// </summary>
        DataTemplate _searchThermostatCellTemplate;

		public static readonly BindableProperty SelectedThermostatCommandProperty =
			BindableProperty.Create(nameof(SelectedThermostatCommand), typeof(ICommand), typeof(SearchThermostatCell));

		public ICommand SelectedThermostatCommand
		{
			get => (ICommand)GetValue(SelectedThermostatCommandProperty);
			set => SetValue(SelectedThermostatCommandProperty, value);
		}

        public SearchThermostatsView()
        {
            SetupUI();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The binding's Source is whatever BindingContext holds now, with no type check, so
            // cells reach SelectedThermostatCommand on the page model instead of on their own list
            // item.
            _searchThermostatCellTemplate.SetBinding(SearchThermostatCell.CellTapCommandProperty, new Binding(nameof(DiscoveryPageModel.SelectedThermostatCommand), BindingMode.Default, null, null, null, BindingContext));
        }

        void SetupUI()
        {
            var searchTextField = new SearchTextFieldView
            {
                PlaceholderText = AppLocalizations.discovery_page_search_thermostats_search_field,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            // TwoWay, so text typed into the field is written back to SearchEntryText rather than
            // only shown from it.
            searchTextField.SetBinding(SearchTextFieldView.SearchEntryTextProperty, nameof(DiscoveryPageModel.SearchEntryText), BindingMode.TwoWay);

            var configureNewThermostatButton = new ButtonView
            {
                Text = AppLocalizations.discovery_page_search_thermostats_configure_new_thermostat,
                Margin = new Thickness(0, 0, 0, UIConstants.Padding5),
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor
            };
            configureNewThermostatButton.SetBinding(ButtonView.ButtonTapCommandProperty, nameof(DiscoveryPageModel.ConfigurationNewThermostatCommand));

			// The loader sits under the list and the not-found message in the same stack; this
			// view sets no binding or visibility on it.
			var loaderCell = new LoaderCellView();

            _searchThermostatCellTemplate = new DataTemplate(typeof(SearchThermostatCell));

            // ScrollingEnabled is true only on Android; the list's height is bound to
            // ThermostatsAddListHeight below, and the outer ScrollView holds the whole column.
            var thermostatsAddListView = new ExtendedListView(ListViewCachingStrategy.RecycleElement)
            {
                ItemTemplate = _searchThermostatCellTemplate,
                HasUnevenRows = true,
                BackgroundColor = System.Drawing.Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None,
                ScrollingEnabled = Device.RuntimePlatform.Equals(Device.Android)
            };
            thermostatsAddListView.SetBinding(ListView.ItemsSourceProperty, nameof(DiscoveryPageModel.ThermostatsAdd));
            thermostatsAddListView.SetBinding(VisualElement.HeightRequestProperty, nameof(DiscoveryPageModel.ThermostatsAddListHeight));
            // Clears the selection at once so the highlight goes away and the same row can be
            // tapped again; the tap itself runs through the cell command.
            thermostatsAddListView.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
            // The list and the not-found message share ThermostatsAddNotFoundViewIsVisible, with
            // the list going through InverseBoolConverter, so only one is shown: true shows the
            // message and false shows the list.
            thermostatsAddListView.SetBinding(IsVisibleProperty, nameof(DiscoveryPageModel.ThermostatsAddNotFoundViewIsVisible), converter: new InverseBoolConverter());

            var contentThermostatsAddListView = new ExtendedContentView()
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                Content = thermostatsAddListView
            };

            var thermostatsAddNotFoundLabel = new EmptyListView
            {
                Text = AppLocalizations.home_page_thermostat_not_found_label,
            };
            // Same flag as the list, but not inverted.
            thermostatsAddNotFoundLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(DiscoveryPageModel.ThermostatsAddNotFoundViewIsVisible));

            // Padding16 spacing separates the list, the not-found message and the loader;
            // whichever of the first two is hidden takes no space in the stack.
            var hStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = UIConstants.Padding16,
                Children =
                {
                    contentThermostatsAddListView,
                    thermostatsAddNotFoundLabel,
                    loaderCell,
                }
            };
			
            // Built with a factory rather than a type so each cell starts in the AlreadyAssociated
            // style; unlike the template above, no tap command is bound here.
            var thermostatsAlreadyAssociatedTemplate = new DataTemplate(() => new SearchThermostatCell
            {
                ThermostatStyle = SearchThermostatCell.Style.AlreadyAssociated,
            });

            var thermostatssAlreadyAssociatedListView = new ExtendedListView(ListViewCachingStrategy.RecycleElement)
            {
                ItemTemplate = thermostatsAlreadyAssociatedTemplate,
                HasUnevenRows = true,
                BackgroundColor = System.Drawing.Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None,
                ScrollingEnabled = Device.RuntimePlatform.Equals(Device.Android)
            };
            thermostatssAlreadyAssociatedListView.SetBinding(ListView.ItemsSourceProperty, nameof(DiscoveryPageModel.ThermostatsAlreadyAssociated));
            thermostatssAlreadyAssociatedListView.SetBinding(VisualElement.HeightRequestProperty, nameof(DiscoveryPageModel.ThermostatsAlreadyAssociatedListHeight));
            // Selection is cleared the same way as in the first list, so rows never stay
            // highlighted.
            thermostatssAlreadyAssociatedListView.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };

            var thermostatsAlreadyAssociatedContent = new ExtendedContentView()
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                Content = thermostatssAlreadyAssociatedListView
            };

            var notAllowedLabel = new Label
            {
                Style = UIConstants.Regular12TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding24, UIConstants.Padding32, UIConstants.Padding16)
            };
            // Bound text, shown last in the column under the already-associated list.
            notAllowedLabel.SetBinding(Label.TextProperty, nameof(DiscoveryPageModel.NotAllowedLabelText));

            var thermostatInInstallationsLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = UIConstants.Regular14TextStyle,
                Text = AppLocalizations.discovery_page_thermostats_in_installations,
                Margin = new Thickness(0, UIConstants.Padding32, 0, UIConstants.Padding16)
            };
            // The heading's visibility has its own flag, separate from the list's contents and
            // height.
            thermostatInInstallationsLabel.SetBinding(IsVisibleProperty, nameof(DiscoveryPageModel.ThermostatInInstallationsLabelIsVisible));

            // Children stack top to bottom in this order with no spacing; the gaps come from each
            // child's own margins.
            var vStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    configureNewThermostatButton,
                    hStackLayout,
                    thermostatInInstallationsLabel,
                    thermostatsAlreadyAssociatedContent,
                    notAllowedLabel
                }
            };

            var scrollContentView = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.Start,
                Content = vStackLayout
            };

            // Same split as the other discovery views: after RowSpacing, the search field row gets
            // 12 parts and the scroll row 88, so 500 free units give 60 and 440.
            var mainGrid = new Grid
            {
                RowSpacing = UIConstants.Padding8,
                Padding = new Thickness(UIConstants.Padding5, 0),
                RowDefinitions = {
                    new RowDefinition{ Height = new GridLength(0.12, GridUnitType.Star)} ,
                    new RowDefinition{ Height = new GridLength(0.88, GridUnitType.Star)}
                },
                Children ={
                    {searchTextField, 0, 0 },
                    {scrollContentView, 0, 1 }
                }
            };

            Content = mainGrid;
        }
    }
}
