/*
 * Provides the carousel step where the user names an installation and picks its location on a map.
 * SetupUI places a name entry and a search field above three overlapping panels: the map, the
 * place results and a no-result notice. Their visibility and contents come from bindings to
 * DiscoveryPageModel. OnBindingContextChanged links the place cells' tap command to the page model
 * and subscribes to two page model subjects, one recentring the map and one opening or closing the
 * search bar. Opening or closing the search bar runs ShowPlacesSearchLayout, which hides the name
 * area and slides the map section up, or reverses that.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using JalnoVel.CustomViews;
using JalnoVel.Helpers.Extensions;
using JalnoVel.PageModels.DiscoveryPageModels;
using JalnoVel.Pages.Cells;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace JalnoVel.Pages.DiscoveryPages
{
    /// <summary>
    /// The name entry is built with CreateValidableEntry and GetNotEmptyBehaviour from
    /// CommonBaseView.
    /// </summary>
    public class InstallationCreationView : CommonBaseView
    {
        Label _installationNameLabel;
        StackLayout _mapContentLayout;
        /// <summary>
        /// Camera moves and map bindings go to its inner Map; its radius overlay is turned off in
        /// SetupUI.
        /// </summary>
        GeofencingMap _locationMap;

        ValidableEntry _installationNameEntry;

        Grid _mainLayout;

        /// <summary>
        /// Kept as a field because the tap-command binding can only be added once a page model is
        /// known, after SetupUI has already set it as the list's ItemTemplate.
        /// </summary>
        DataTemplate _placeCellTemplate;

        SearchTextFieldView _locationSearchField;

        /// <summary>
        /// Held so they can be disposed when the binding context changes; otherwise each new
        /// context would add another handler beside the old one.
        /// </summary>
        IDisposable _currentLocationSubscription;
        IDisposable _showPlacesSearchSubscription;

        public InstallationCreationView()
        {
            SetupUI();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Old subscriptions are disposed before the type check, so even a context that is not
            // a DiscoveryPageModel leaves no handler from the previous one.
            _currentLocationSubscription?.Dispose();
            _currentLocationSubscription = null;
            _showPlacesSearchSubscription?.Dispose();
            _showPlacesSearchSubscription = null;

            if (BindingContext is DiscoveryPageModel pageModel)
            {
                // The binding names the page model as its source explicitly because each
                // PlaceCell's own BindingContext is its place item, not the page model.
                _placeCellTemplate.SetBinding(PlaceCell.CellTapCommandProperty, new Binding("SelectedPlaceCommand", source: pageModel));
                _currentLocationSubscription = pageModel.GetCurrentLocationPositionSubject()
                         .ThrottleFirst(TimeSpan.FromMilliseconds(500), Scheduler.Default)
                         .Subscribe(locationPosition =>
                         {
                             // A null position is ignored and the camera stays where it is.
                             if (locationPosition == null) return;
                             var position = new Xamarin.Forms.GoogleMaps.Position(locationPosition.Latitude, locationPosition.Longitude);
                             // Moves the camera without animation to the reported latitude and
                             // longitude at zoom level 15.
                             _locationMap.Map.MoveCamera(CameraUpdateFactory.NewPositionZoom(new Xamarin.Forms.GoogleMaps.Position(position.Latitude, position.Longitude), 15));
                         });
                // Lets the page model open or close the search bar by running the field's search
                // icon command with the boolean it emits.
                _showPlacesSearchSubscription = pageModel.GetShowPlacesSearchLayoutSubject()
                         .ThrottleFirst(TimeSpan.FromMilliseconds(500), Scheduler.Default)
                         .Subscribe(show => _locationSearchField.SearchIconCommand.Execute(show));
            }
        }

        void SetupUI()
        {
            // The grid has two rows, the label above the rest, and ShowPlacesSearchLayout later
            // changes their heights.
            _mainLayout = new Grid
            {
                RowSpacing = UIConstants.Padding8,
                Padding = new Thickness(UIConstants.Padding5, 0)
            };

            _installationNameLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Text = AppLocalizations.discovery_page_add_installation_entry_label,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, 0)
            };

            _installationNameEntry = CreateValidableEntry("InstallationName", "", Keyboard.Text,
                                                          new List<Behavior> { GetNotEmptyBehaviour() });
            _installationNameEntry.Margin = new Thickness(UIConstants.Padding32, 0, UIConstants.Padding32, UIConstants.Padding16);

            // Text changes reach LocationSearchEntryTextChangedCommand through the debounce
            // command, with a DebounceDelay of 250.
            _locationSearchField = new SearchTextFieldView
            {
                DebounceDelay = 250,
                Margin = new Thickness(UIConstants.Padding5, 0, UIConstants.Padding5, UIConstants.Padding8),
                PlaceholderText = AppLocalizations.discovery_page_add_installation_location_search_placeholder
            };
            _locationSearchField.SetBinding(SearchTextFieldView.DebounceCommandProperty, new Binding("LocationSearchEntryTextChangedCommand"));
            // Opening and closing the search bar drive the name-area fade and the map slide in
            // ShowPlacesSearchLayout.
            _locationSearchField.SearchBarOpened += (sender, args) => ShowPlacesSearchLayout(true);
            _locationSearchField.SearchBarClosed += (sender, args) => ShowPlacesSearchLayout(false);

            var noResultLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = AppLocalizations.discovery_page_add_installation_no_places_result,
                Style = UIConstants.Regular14TextStyle,
                MaxLines = 2
            };
            // Added last to the absolute layout, so when NoResultCellIsVisible is true it is drawn
            // over the list and map at the same position.
            var noResultCell = new ExtendedContentView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                HeightRequest = UIConstants.DefaultItemListCellHeight,
                Margin = new Thickness(UIConstants.Padding5, 0),
                Content = noResultLabel
            };
            noResultCell.SetBinding(ExtendedContentView.IsVisibleProperty, new Binding("NoResultCellIsVisible"));
            // Bounds of 0, 0 and 1 with X, Y and width proportional pin the panel to the top left
            // at full width, with its height sized to content. The places list and map use the
            // same bounds, so all three panels overlap.
            AbsoluteLayout.SetLayoutBounds(noResultCell, new Rectangle(0, 0, 1, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(noResultCell, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);

            _placeCellTemplate = new DataTemplate(typeof(PlaceCell));
            var placesListView = new ExtendedListView(ListViewCachingStrategy.RetainElement)
            {
                VerticalOptions = LayoutOptions.Start,
                HasUnevenRows = true,
                BackgroundColor = UIConstants.DarkTealColor,
                ItemTemplate = _placeCellTemplate,
                CornerRadius = UIConstants.DefaultCornerRadius,
                SeparatorVisibility = SeparatorVisibility.None
            };
            // Clears the selection at once so no row stays highlighted and the same place can be
            // picked again; choosing a place goes through the cells' CellTapCommand bound in
            // OnBindingContextChanged.
            placesListView.ItemSelected += (sender, e) => ((ListView)sender).SelectedItem = null;
            placesListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("PlacesItemsList"));
            // The list's height comes from PlacesListHeight in the page model rather than from its
            // rows.
            placesListView.SetBinding(VisualElement.HeightRequestProperty, new Binding("PlacesListHeight"));

            // IsClippedToBounds keeps the list inside this rounded container.
            var placesListContent = new ExtendedContentView
            {
                CornerRadius = UIConstants.DefaultCornerRadius,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(UIConstants.Padding5, 0),
                VerticalOptions = LayoutOptions.Start,
                IsClippedToBounds = true,
                Content = placesListView
            };
            placesListContent.SetBinding(ExtendedContentView.IsVisibleProperty, new Binding("PlacesListIsVisible"));
            AbsoluteLayout.SetLayoutBounds(placesListContent, new Rectangle(0, 0, 1, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(placesListContent, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);

            _locationMap = new GeofencingMap
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RadiusAreaIsVisible = false,
                Map =
                {
                    UiSettings =
                    {
                        ZoomControlsEnabled = true,
                        ZoomGesturesEnabled = true
                    }
                }
            };
            _locationMap.Map.SetBinding(Map.MapStyleProperty, new Binding("MapStyle"));
            _locationMap.Map.SetBinding(Map.MyLocationEnabledProperty, new Binding("LocationMapLocationEnabled"));
            // Two-way, so camera moves the user makes on the map are written back to
            // LocationMapCameraPosition, and values set there move the camera.
            _locationMap.Map.SetBinding(Map.CameraPositionProperty, new Binding("LocationMapCameraPosition", BindingMode.TwoWay));

            var locationLayout = new ExtendedContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(UIConstants.Padding5, 0),
                Padding = UIConstants.Padding8,
                CornerRadius = UIConstants.DefaultCornerRadius,
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                Content = _locationMap
            };
            // Bound to the inverse of PlacesListIsVisible, so the map and the place list take
            // turns: while results are listed the map is hidden, and the reverse.
            locationLayout.SetBinding(ExtendedContentView.IsVisibleProperty, new Binding("PlacesListIsVisible", converter: new ValueConverters.InverseBoolConverter()));
            AbsoluteLayout.SetLayoutBounds(locationLayout, new Rectangle(0, 0, 1, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(locationLayout, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);

            var searchLocationLayout = new AbsoluteLayout
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Start,
                Children = {
                    locationLayout,
                    placesListContent,
                    noResultCell
                }
            };

            _mapContentLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = UIConstants.Padding12,
                Children = { _locationSearchField, searchLocationLayout }
            };

            var mainContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = UIConstants.Padding12,
                Children = { _installationNameEntry, _mapContentLayout }
            };

            // Star heights of 0.12 and 0.88 split the grid 12 to 88 between the label and the
            // content.
            _mainLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.12, GridUnitType.Star) });
            _mainLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.88, GridUnitType.Star) });
            _mainLayout.Children.Add(_installationNameLabel, 0, 0);
            _mainLayout.Children.Add(mainContent, 0, 1);

            // The scroll view, with its bar hidden, still lets content taller than the carousel
            // slot scroll.
            this.Content = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = _mainLayout
            };
        }

        /// <summary>
        /// Runs as async void from the search bar events, so the event returns at the first await
        /// and the remaining steps resume later.
        /// </summary>
        async void ShowPlacesSearchLayout(bool show)
        {
            if (show)
            {
                // The entry fade is not awaited, so it runs alongside the awaited label fade; both
                // take 250 ms, and the slide starts only after them.
                _installationNameEntry.FadeTo(0, 250, Easing.CubicInOut);
                await _installationNameLabel.FadeTo(0, 250, Easing.CubicInOut);
                // Translating by minus its own Y moves the map section to the top of its parent
                // stack, over the faded entry; a Y of 60 gives a move of 60 upward. This slide is
                // not awaited, so the row heights below change while it runs.
                _mapContentLayout.TranslateTo(0, -_mapContentLayout.Y, UIConstants.LongAnimationTime, Easing.CubicInOut);
            }
            else
            {
                // On close, the slide back to 0 finishes before the name area fades in, so the
                // entry reappears only once the map is back below it.
                await _mapContentLayout.TranslateTo(0, 0, UIConstants.LongAnimationTime, Easing.CubicInOut);
                _installationNameEntry.FadeTo(1, 250, Easing.CubicInOut);
                _installationNameLabel.FadeTo(1, 250, Easing.CubicInOut);
            }
            // With show true the rows become 0 and 1 star, collapsing the label row; with false
            // they return to 0.12 and 0.88.
            _mainLayout.RowDefinitions[0].Height = new GridLength(show ? 0 : 0.12, GridUnitType.Star);
            _mainLayout.RowDefinitions[1].Height = new GridLength(show ? 1 : 0.88, GridUnitType.Star);
        }
    }
}
