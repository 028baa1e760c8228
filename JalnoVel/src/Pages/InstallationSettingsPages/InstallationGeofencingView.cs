/*
 * Builds a geofencing settings screen: a description, a place search field, a map that shares its
 * spot with a place-results list and a "no results" box, and a radius slider, all bound by
 * property name to InstallationSettingsPageModel. The constructor builds every control and binding
 * once through SetupUI. Each new binding context rebuilds the two Rx subscriptions that recenter
 * the map and open or close the search. The map zoom always follows the slider: the span radius is
 * the slider value times 1.5 around the current center. Opening or closing the search bar runs
 * paired fade and slide animations.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using JalnoVel.CustomViews;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Libraries.Renderers;
using JalnoVel.PageModels.InstallationSettingsPageModels;
using JalnoVel.Pages.Cells;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace JalnoVel.Pages.InstallationSettingsPages
{
    public class InstallationGeofencingView : CommonBaseView
    {
        Label _descriptionLabel;
        SearchTextFieldView _locationSearchField;
        ExtendedContentView _locationMapContentView;
        GeofencingMap _geofencingMap;
        ExtendedSlider _radiusSlider;

        float _locationMapHeight = 300;
        DataTemplate _placeCellTemplate;
        CompositeDisposable _subscriptions;

        public InstallationGeofencingView()
        {
            SetupUI();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Disposing the previous set first stops an old view model's subjects from still
            // driving this map. On the first call the field is null, so the null-conditional skips
            // it.
            _subscriptions?.Dispose();
            _subscriptions = new CompositeDisposable();

            // Only an InstallationSettingsPageModel gets subscriptions; any other context leaves
            // the new, empty set in place.
            if (BindingContext is InstallationSettingsPageModel viewModel)
            {
                // The explicit source is needed because each PlaceCell's own BindingContext is its
                // list item. This binds every cell built from the template to the page-level
                // command, not to a property of the place.
                _placeCellTemplate.SetBinding(PlaceCell.CellTapCommandProperty,
                    new Binding(nameof(viewModel.SelectedPlaceCommand), source: viewModel));
                
                // Location listener on Map
                _subscriptions.Add(viewModel.GetCurrentLocationPositionSubject()
                    .ThrottleFirst(TimeSpan.FromMilliseconds(500), Scheduler.Default)
                    .Subscribe(locationPosition =>
                {
                    // Null positions are ignored, so the map keeps its current region.
                    if (locationPosition is null) return;
                    
                    var position = new Position(locationPosition.Latitude, locationPosition.Longitude);
                    // The span matches the slider zoom rule. A slider value of 1000 gives a region
                    // radius of 1500 around the reported coordinates.
                    _geofencingMap.Map.MoveToRegion(MapSpan.FromCenterAndRadius(position,
                        new Distance(_radiusSlider.Value * 1.5)));
                }));
                
                // Both subjects use the same ThrottleFirst extension with a 500 ms window on
                // Scheduler.Default.
                _subscriptions.Add(viewModel.GetShowPlacesSearchLayoutSubject()
                    .ThrottleFirst(TimeSpan.FromMilliseconds(500), Scheduler.Default)
                    .Subscribe(show =>
                {
                    // The show flag is passed as the command parameter, so the search field
                    // decides whether to open or close.
                    _locationSearchField.SearchIconCommand.Execute(show);
                }));
            }
        }


        void SetupUI()
        {
            _descriptionLabel = new Label()
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Text = AppLocalizations.installation_settings_page_geofencing_description,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = UIConstants.Padding24
            };

            // The view model's text-changed command is bound to DebounceCommandProperty, with
            // DebounceDelay 250 set on the field, not on the view model.
            _locationSearchField = new SearchTextFieldView
            {
                DebounceDelay = 250,
                Margin = new Thickness(UIConstants.Padding5, 0, UIConstants.Padding5, UIConstants.Padding8),
                PlaceholderText = AppLocalizations.installation_settings_page_geofencing_search,
                CustomStyle = SearchTextFieldView.Style.GeofencingStyle
            };
            _locationSearchField.SetBinding(SearchTextFieldView.DebounceCommandProperty,
                nameof(InstallationSettingsPageModel.LocationSearchEntryTextChangedCommand));

            _geofencingMap = new GeofencingMap()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Bounds (0, 0, 1, AutoSize) with these flags put the map at the wrapper's top-left,
            // at full width and natural height. The list container and the no-results box use the
            // same bounds, so all three share one spot.
            AbsoluteLayout.SetLayoutBounds(_geofencingMap,
                new Rectangle(0,
                    0, 1, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_geofencingMap, AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.PositionProportional);

            // The inverse converter hides the map whenever the places list is shown, so the two
            // take turns in the shared spot.
            _geofencingMap.SetBinding(IsVisibleProperty, nameof(InstallationSettingsPageModel.PlacesListIsVisible),
                converter: new ValueConverters.InverseBoolConverter());
            _geofencingMap.Map.SetBinding(Map.MapStyleProperty, nameof(InstallationSettingsPageModel.MapStyle));
            _geofencingMap.Map.SetBinding(Map.MyLocationEnabledProperty,
                nameof(InstallationSettingsPageModel.LocationMapLocationEnabled));
            // TwoWay lets user pans and zooms flow back into LocationMapCameraPosition, and
            // view-model changes move the map.
            _geofencingMap.Map.SetBinding(Map.CameraPositionProperty,
                nameof(InstallationSettingsPageModel.LocationMapCameraPosition), BindingMode.TwoWay);

            var placesSearchResultLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Text =  AppLocalizations.discovery_page_add_installation_no_places_result,
                Style = UIConstants.Regular14TextStyle,
                MaxLines = 2
            };
            var noPlacesResultLabelContainer = new ExtendedContentView()
            {
                BackgroundColor = UIConstants.DarkTealColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                HeightRequest = UIConstants.DefaultItemListCellHeight,
                Content = placesSearchResultLabel
            };
            // This box has its own flag, separate from PlacesListIsVisible. It is added to the
            // wrapper last, so when visible it draws above the map and the list.
            noPlacesResultLabelContainer.SetBinding(IsVisibleProperty,
                nameof(InstallationSettingsPageModel.NoResultCellIsVisible));
            AbsoluteLayout.SetLayoutBounds(noPlacesResultLabelContainer,
                new Rectangle(0,
                    0, 1, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(noPlacesResultLabelContainer, AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.PositionProportional);

            // The template is kept in a field so OnBindingContextChanged can bind the cell tap
            // command on it later.
            _placeCellTemplate = new DataTemplate(() => new PlaceCell()
            {
                BackgroundColor = Color.Transparent
            });

            var placesListView = new ExtendedListView()
            {
                VerticalOptions = LayoutOptions.Start,
                HasUnevenRows = true,
                CornerRadius = UIConstants.DefaultCornerRadius,
                BackgroundColor = UIConstants.DarkTealColor,
                SeparatorVisibility = SeparatorVisibility.None,
                ItemTemplate = _placeCellTemplate
            };

            // Selection is cleared right away, so rows never stay highlighted and the same place
            // can be chosen again. Taps reach the view model through the cell's CellTapCommand,
            // not through SelectedItem.
            placesListView.ItemSelected += (sender, e) =>
            {
                ((ListView) sender).SelectedItem = null;
            };
            placesListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, nameof(InstallationSettingsPageModel.PlacesItemsList));
            // The list height comes from the view model, because the wrapper gives it only
            // AutoSize height.
            placesListView.SetBinding(HeightRequestProperty, nameof(InstallationSettingsPageModel.PlacesListHeight));

            // The container clips to its bounds, keeping the list content inside the container's
            // rounded, corner-radius shape.
            var placesListContainer = new ExtendedContentView
            {
                CornerRadius = UIConstants.DefaultCornerRadius,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Start,
                IsClippedToBounds = true,
                Content = placesListView
            };

            placesListContainer.SetBinding(IsVisibleProperty, nameof(InstallationSettingsPageModel.PlacesListIsVisible));
            AbsoluteLayout.SetLayoutBounds(placesListContainer,
                new Rectangle(0,
                    0, 1, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(placesListContainer, AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.PositionProportional);

            var locationMapWrapper = new AbsoluteLayout()
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Children added later draw above earlier ones, so the order is map, then list, then
            // no-results box.
            locationMapWrapper.Children.Add(_geofencingMap);
            locationMapWrapper.Children.Add(placesListContainer);
            locationMapWrapper.Children.Add(noPlacesResultLabelContainer);

            // CreateRadiusSlider also assigns _radiusSlider. It must run before the initial
            // MoveToRegion below reads the slider value.
            var radiusSliderContainer = CreateRadiusSlider();
            radiusSliderContainer.VerticalOptions = LayoutOptions.End;
            radiusSliderContainer.HorizontalOptions = LayoutOptions.FillAndExpand;
            radiusSliderContainer.Margin = new Thickness(0, UIConstants.Padding8, 0, UIConstants.Padding4);

            // The slider hides together with the map whenever the places list is visible.
            radiusSliderContainer.SetBinding(IsVisibleProperty, nameof(InstallationSettingsPageModel.PlacesListIsVisible), converter: new ValueConverters.InverseBoolConverter());

            _locationMapContentView = new ExtendedContentView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(UIConstants.Padding5, 0),
                Padding = UIConstants.Padding8,
                CornerRadius = UIConstants.DefaultCornerRadius,
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                Content = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = UIConstants.Padding8,
                    Children =
                    {
                        _locationSearchField,
                        locationMapWrapper,
                        radiusSliderContainer
                    }
                }
            };

            // This sets the first zoom from the slider's current value around the map's existing
            // camera target, before any binding context arrives.
            _geofencingMap.Map.MoveToRegion(MapSpan.FromCenterAndRadius(
                _geofencingMap.Map.CameraPosition.Target,
                new Distance(_radiusSlider.Value * 1.5)));

            // These handlers drive ShowPlacesSearchLayout. The view model's show subject reaches
            // the same handlers indirectly, through SearchIconCommand.
            _locationSearchField.SearchBarOpened += HandleLocationSearchBarOpen;
            _locationSearchField.SearchBarClosed += HandleLocationSearchBarClose;

            var contentLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = UIConstants.Padding8,
                Padding = new Thickness(UIConstants.Padding5, 0),
                Children =
                {
                    _descriptionLabel,
                    _locationMapContentView
                }
            };

            // The scroll bar is hidden but the content still scrolls, which matters once the
            // search slide pushes the panel up.
            Content = new ScrollView()
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = contentLayout
            };
        }
        
        /// <summary>
        /// Builds the radius control as three stacked rows: the caption with the live value, the
        /// min and max limit labels, and the slider over two dot indicators. Assigning
        /// _radiusSlider here is a side effect that SetupUI and OnBindingContextChanged rely on.
        /// </summary>
        private View CreateRadiusSlider() 
        {
            var minLabel = new Label()
            {
                Style = UIConstants.Regular12TextStyle,
                Text = AppLocalizations.installation_settings_page_geofencing_radius_description,
            };

            // On Android the dot gets a 6 corner radius and a 10 left margin; elsewhere it gets 3
            // and no margin.
            var minIndicator = new ExtendedContentView()
            {
                HeightRequest = 6,
                WidthRequest = 6,
                CornerRadius = Device.RuntimePlatform.Equals("Android") ? 6 : 3,
                BackgroundColor = Color.White,
                Margin = new Thickness(Device.RuntimePlatform.Equals("Android") ? 10 : 0, 0, 0, 0)
            };
            // The proportional position (0, 0.5) pins the dot to the left edge at vertical center.
            // The Android width of 16 minus the 10 margin still leaves a 6-wide dot.
            AbsoluteLayout.SetLayoutBounds(minIndicator, new Rectangle(0, 0.5, Device.RuntimePlatform.Equals("Android") ? 16 : 6, 6));
            AbsoluteLayout.SetLayoutFlags(minIndicator, AbsoluteLayoutFlags.PositionProportional);

            var maxIndicator = new ExtendedContentView()
            {
                HeightRequest = 6,
                WidthRequest = 6,
                CornerRadius = Device.RuntimePlatform.Equals("Android") ? 6 : 3,
                BackgroundColor = Color.White,
                Margin = new Thickness(0, 0, Device.RuntimePlatform.Equals("Android") ? 10 : 0, 0)
            };
            // The same rule at x = 1 pins the max dot to the right edge, with the margin on the
            // right.
            AbsoluteLayout.SetLayoutBounds(maxIndicator, new Rectangle(1, 0.5, Device.RuntimePlatform.Equals("Android") ? 16 : 6, 6));
            AbsoluteLayout.SetLayoutFlags(maxIndicator, AbsoluteLayoutFlags.PositionProportional);

            var thumbImage = new Image() {Source = "slider_thumb"};
            // Minimum and Maximum come from the same constants shown in the limit labels, so the
            // labels always match the slider range.
            _radiusSlider = new ExtendedSlider()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Maximum = UIConstants.GeofencingMaxRadius,
                Minimum = UIConstants.GeofencingMinRadius,
                MinimumTrackColor = Color.White,
                MaximumTrackColor = Color.White,
                ThumbImageSource = thumbImage.Source,
                StepValue = 50
            };
            // TwoWay keeps GeofencingRadius and the slider in sync both ways. This also means
            // view-model changes fire ValueChanged and re-zoom the map.
            _radiusSlider.SetBinding(Slider.ValueProperty, nameof(InstallationSettingsPageModel.GeofencingRadius),
                BindingMode.TwoWay);
            // For example, dragging to 500 recenters on the current camera target with a 750 span
            // radius. The null check skips the zoom until the map has a camera position.
            _radiusSlider.ValueChanged += (sender, args) =>
            {
                //Zoom on current region when radius changes
                var region = new Distance(_radiusSlider.Value * 1.5);
                if (_geofencingMap.Map.CameraPosition != null)
                {
                    _geofencingMap.Map.MoveToRegion(MapSpan.FromCenterAndRadius(
                        _geofencingMap.Map.CameraPosition.Target,
                        region));
                }
            };
            // The slider fills the whole radius layout and is added after the dots, so it draws
            // over them.
            AbsoluteLayout.SetLayoutBounds(_radiusSlider, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(_radiusSlider, AbsoluteLayoutFlags.All);

            var radiusLayout = new AbsoluteLayout()
            {
                Margin = new Thickness(UIConstants.Padding8, 0)
            };
            radiusLayout.Children.Add(minIndicator);
            radiusLayout.Children.Add(maxIndicator);
            radiusLayout.Children.Add(_radiusSlider);
            
            var minLimitLabel = new Label()
            {
                Style = UIConstants.Regular10TextStyle,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = UIConstants.GeofencingMinRadius.ToString()
            };
            
            var maxLimitLabel = new Label()
            {
                Style = UIConstants.Regular10TextStyle,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = UIConstants.GeofencingMaxRadius.ToString()
            };
            
            // With star widths of 2:10:2, each outer column gets 1/7 of the width. The min and max
            // labels sit in columns 0 and 2, and the middle column stays empty.
            var thumbValueTextGrid = new Grid()
            {
                Margin = new Thickness(0, UIConstants.Padding8, 0, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition()
                    {
                        Width = new GridLength(2, GridUnitType.Star)
                    },
                    new ColumnDefinition()
                    {
                        Width = new GridLength(10, GridUnitType.Star)
                    },
                    new ColumnDefinition()
                    {
                        Width = new GridLength(2, GridUnitType.Star)
                    }
                }
            };
            thumbValueTextGrid.Children.Add(minLimitLabel, 0, 0);
            thumbValueTextGrid.Children.Add(maxLimitLabel, 2, 0);
            
            var differenceLabel = new Label()
            {
                Style = UIConstants.Bold12TextStyle
            };
            // The doubled braces in the interpolated string produce a literal {0} format item. A
            // slider value of 750 then shows as 750 followed by the localized meters word.
            differenceLabel.SetBinding(Label.TextProperty, "Value", stringFormat: $"{{0}} {AppLocalizations.generic_meters}", source: _radiusSlider);
            
            StackLayout thumbValueTextLayout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = UIConstants.Padding4,
                Children =
                {
                    minLabel,
                    differenceLabel,
                }
            };
            
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0,
                Children =
                {
                    thumbValueTextLayout,
                    thumbValueTextGrid,
                    radiusLayout
                }
            };

            return layout;
        }
        
        /// <summary>
        /// async void lets the event handlers start the animation without waiting. When showing,
        /// the description fades out before the panel slides up into its place. When hiding, the
        /// panel slides back before the description fades in, so the two never overlap while
        /// visible.
        /// </summary>
        async void ShowPlacesSearchLayout(bool show)
        {
            if (show)
            {
                await _descriptionLabel.FadeTo(0, 250, Easing.CubicInOut);
                // The offset is the description's height plus twice Padding24, which covers its
                // top and bottom margin. For example, a 40-high label with a Padding24 of 24 moves
                // the panel up 88. This second animation is not awaited.
                _locationMapContentView.TranslateTo(0, -(_descriptionLabel.Height + UIConstants.Padding24*2), UIConstants.LongAnimationTime, Easing.CubicInOut);
            }
            else
            {
                // Translating back to 0 restores the panel's laid-out position, whatever offset
                // the show step used.
                await _locationMapContentView.TranslateTo(0, 0, UIConstants.LongAnimationTime, Easing.CubicInOut);
                _descriptionLabel.FadeTo(1, 250, Easing.CubicInOut);
            }
        }
        
        void HandleLocationSearchBarOpen(object sender, EventArgs args)
        {
            ShowPlacesSearchLayout(true);
        }

        void HandleLocationSearchBarClose(object sender, EventArgs args)
        {
            ShowPlacesSearchLayout(false);
        }
    }
}
