/*
 * Builds a Wi-Fi network picker whose contents come from binding to a
 * ConfigurationThermostatPageModel: a heading, a manual-SSID button, a list of networks, a loader
 * and an empty-state message. The constructor stores a WiFiFilter and builds the whole view tree
 * once. The filter picks the heading text at build time. When a model of that type becomes the
 * binding context, the filter also picks which command a tapped cell invokes. Child views bind
 * against the inherited binding context. The cell template's tap command is bound with the model
 * as an explicit source, because each cell's own context is its list item.
 */
using JalnoVel.CustomViews;
using JalnoVel.Models.Enum;
using JalnoVel.Pages.Cells;
using JalnoVel.PageModels.ConfigurationThermostatPageModels;
using JalnoVel.Resources;
using Evdelia.Renderers;
using ValueConverters;
using Xamarin.Forms;

namespace JalnoVel.Pages.ConfigurationThermostatPages
{
    public class ConfigurationThermostatSelectionWifiView : ContentView
    {
        #region Properties and Views

        /// <summary>
        /// Fixed at construction and read twice: by SetupUI for the heading text and by every
        /// OnBindingContextChanged for the cell tap command.
        /// </summary>
        private WiFiFilter _wiFiFilter;

        /// <summary>
        /// Kept as a field so OnBindingContextChanged can add the tap binding after SetupUI has set
        /// it as the list's ItemTemplate; bindings set on a DataTemplate are applied to each cell
        /// it creates.
        /// </summary>
        private DataTemplate _wiFiCellTemplate;

        private ButtonView _addCustomSsidCell;

        private ExtendedListView _wiFiListView;

        #endregion

        #region Constructors

        /// <summary>
        /// Defaults to WiFiFilter.None, so without an argument the non-ThermoIce heading and
        /// command are used.
        /// </summary>
        public ConfigurationThermostatSelectionWifiView(WiFiFilter wiFiFilter = WiFiFilter.None)
        {
            _wiFiFilter = wiFiFilter;
            // Must run after the filter is stored, because the heading text reads it. It also
            // creates _wiFiCellTemplate, which OnBindingContextChanged dereferences without a null
            // check.
            SetupUI();
        }

        #endregion

        #region Overriden

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A null context or one of another type leaves the template's tap binding untouched.
            var model = BindingContext as ConfigurationThermostatPageModel;

            // Binding paths are strings resolved at runtime against the given source, so nameof
            // only supplies the property name. With the ThermoIce filter, the model object passed
            // here must expose SelectedThermoIceWiFiCommand under that name.
            if (model != null)
            {
                // Bind WiFiCell properties
                _wiFiCellTemplate.SetBinding(WiFiCell.CellTapCommandProperty, new Binding(
                    (WiFiFilterMethods.IsFilteredOnThermoIce(_wiFiFilter)
                    ? nameof(PageModels.ConfigurationThermostatPageModels.AccessPointPageModels.AccessPointPageModel.SelectedThermoIceWiFiCommand)
                    : nameof(ConfigurationThermostatPageModel.SelectedWiFiCommand)),
                    source: model));
            }
        }

        #endregion

        #region

        private void SetupUI()
        {
            // The heading text is chosen once from the filter and is not bound, so it never
            // changes after construction.
            var wiFiSelectionLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Text = WiFiFilterMethods.IsFilteredOnThermoIce(_wiFiFilter) ? AppLocalizations.access_point_page_selection_thermostat_thermoice_wifi :
                    AppLocalizations.access_point_page_selection_thermostat_wifi,
                HorizontalTextAlignment = TextAlignment.Center,
            };

            _addCustomSsidCell = new ButtonView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                Text = AppLocalizations.configuration_thermostat_page_config_wifi_add_manual_ssid,
            };

            // Both bindings here have no explicit source, so they resolve against whatever binding
            // context this view inherits.
            _addCustomSsidCell.SetBinding(
                IsVisibleProperty,
                new Binding(nameof(ConfigurationThermostatPageModel.AddManualSsidCellIsVisible)));
            _addCustomSsidCell.SetBinding(
                ButtonView.ButtonTapCommandProperty,
                new Binding(nameof(ConfigurationThermostatPageModel.AddManualSsidCommand)));

            // Created before the list view because the list takes it as ItemTemplate; the tap
            // binding is added to it later.
            _wiFiCellTemplate = new DataTemplate(typeof(WiFiCell));

            // wiFi list view
            _wiFiListView = new ExtendedListView(ListViewCachingStrategy.RetainElement)
            {
                ItemTemplate = _wiFiCellTemplate,
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent,
                CornerRadius = UIConstants.DefaultCornerRadius,
                SeparatorVisibility = SeparatorVisibility.None,
            };

            // The height comes from the model's WiFiNetworksListHeight rather than from measuring
            // rows, so the list takes whatever size the model computes inside the outer
            // ScrollView.
            _wiFiListView.SetBinding(
                ListView.ItemsSourceProperty,
                new Binding(nameof(ConfigurationThermostatPageModel.WiFiNetworks)));
            _wiFiListView.SetBinding(
                VisualElement.HeightRequestProperty,
                new Binding(nameof(ConfigurationThermostatPageModel.WiFiNetworksListHeight)));

            // Disable change selected item since it is not required in this case
            _wiFiListView.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };

            // WiFi list view frame
            var extendedContentView = new ExtendedContentView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                VerticalOptions = LayoutOptions.Start,
                Content = _wiFiListView,
            };

            // The loader and the list frame are both bound to the inverse of
            // EmptyListViewIsVisible, while emptyListView is bound to the plain value. With true,
            // only the empty message shows; with false, the frame and loader show and the message
            // hides.
            var customSSIDActivityIndicatorView = new LoaderCellView();

            customSSIDActivityIndicatorView.SetBinding(
                VisualElement.IsVisibleProperty,
                new Binding(
                    nameof(ConfigurationThermostatPageModel.EmptyListViewIsVisible),
                    converter: new InverseBoolConverter()));

            extendedContentView.SetBinding(
                VisualElement.IsVisibleProperty,
                new Binding(
                    nameof(ConfigurationThermostatPageModel.EmptyListViewIsVisible),
                    converter: new InverseBoolConverter()));

            // Create an empty list view messaggge
            var emptyListView = new EmptyListView
            {
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = UIConstants.ModalBoxBackgroundColor,
                Text = AppLocalizations.configuration_thermostat_page_no_wifi_found,
            };

            emptyListView.SetBinding(
                VisualElement.IsVisibleProperty,
                new Binding(nameof(ConfigurationThermostatPageModel.EmptyListViewIsVisible)));
            emptyListView.SetBinding(
                EmptyListView.TextProperty,
                new Binding(nameof(ConfigurationThermostatPageModel.EmptyListViewText)));

            // Proportional bounds (0,0,1,1) with AbsoluteLayoutFlags.All make the empty message
            // fill the entire AbsoluteLayout.
            AbsoluteLayout.SetLayoutBounds(emptyListView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(emptyListView, AbsoluteLayoutFlags.All);

            var stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Children = { _addCustomSsidCell, extendedContentView, customSSIDActivityIndicatorView, },
            };

            // The same full-size bounds as emptyListView, so the two overlap exactly and only
            // their visibility bindings decide which one is seen.
            AbsoluteLayout.SetLayoutBounds(stackLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(stackLayout, AbsoluteLayoutFlags.All);

            // WiFi list
            var wifiAbsoluteLayoutList = new AbsoluteLayout();

            // Added first, so stackLayout is drawn on top of it when both are visible.
            wifiAbsoluteLayoutList.Children.Add(emptyListView);
            wifiAbsoluteLayoutList.Children.Add(stackLayout);

            var wifiScrollList = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = wifiAbsoluteLayoutList,
            };

            var grid = new Grid
            {
                RowSpacing = UIConstants.Padding8,
                Padding = new Thickness(UIConstants.Padding5, 0),
            };

            // The two star rows share the grid height in a 12:88 ratio after row spacing. For
            // example, with 500 points of height and 8 points of spacing, 492 remain, giving about
            // 59 points for the heading and 433 for the list.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.12, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.88, GridUnitType.Star) });

            grid.Children.Add(wiFiSelectionLabel, 0, 0);
            // The ScrollView gives the list area its scrolling while its scroll bar stays hidden.
            grid.Children.Add(wifiScrollList, 0, 1);

            Content = grid;
        }

        #endregion
    }
}
