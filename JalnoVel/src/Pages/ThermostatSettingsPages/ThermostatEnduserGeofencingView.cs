/*
 * Shows the geofencing settings inside the thermostat settings carousel. It has a map preview with
 * gestures turned off, a radius status line, a switch for the current device and a list of enabled
 * devices, all bound to a ThermostatSettingsPageModel. SetupUI builds and binds the layout in the
 * constructor, so the fields exist before any binding context arrives. When the context becomes a
 * ThermostatSettingsPageModel, the view subscribes to its current-location stream and recentres
 * the map on each position. Changes to the radius or location bindable properties rewrite the
 * status label.
 */
using System;
using JalnoVel;
using JalnoVel.CustomViews;
using JalnoVel.Helpers.Extensions;
using JalnoVel.PageModels.ThermostatSettingsPageModels;
using JalnoVel.Resources;
using LabelHtml.Forms.Plugin.Abstractions;
using Plugin.Geolocator.Abstractions;
using Evdelia.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace JalnoVel.Pages.ThermostatSettingsPages
{
    public class ThermostatEnduserGeofencingView : CommonBaseView
    {
        HtmlLabel _geofencingRadiusActionLabel;
        GeofencingMap _geofencingMap;
        /// <summary>
        /// Holds the one live location subscription so it can be disposed when the binding context
        /// is replaced.
        /// </summary>
        IDisposable _currentLocationPositionSubscription;

        /// <summary>
        /// TwoWay by default and bound to the model's "GeofencingRadius" in SetupUI; the value is
        /// read as meters when the map span is sized.
        /// </summary>
        static readonly BindableProperty GeofencingRadiusProperty = BindableProperty.Create(propertyName: "GeofencingRadius", returnType: typeof(int), declaringType: typeof(ThermostatEnduserGeofencingView), defaultValue: default(int), defaultBindingMode: BindingMode.TwoWay);
        public int GeofencingRadius
        {
            get => (int) GetValue(GeofencingRadiusProperty);
            set => SetValue(GeofencingRadiusProperty, value);
        }

        /// <summary>
        /// Bound to the model's "GeofencingLocationAddress", not "GeofencingLocation". Its changes
        /// only trigger a refresh of the status label.
        /// </summary>
        static readonly BindableProperty GeofencingLocationProperty = BindableProperty.Create(propertyName: "GeofencingLocation", returnType: typeof(string), declaringType: typeof(ThermostatEnduserGeofencingView), defaultValue: default(string), defaultBindingMode: BindingMode.TwoWay);
        public string GeofencingLocation
        {
            get => (string) GetValue(GeofencingLocationProperty);
            set => SetValue(GeofencingLocationProperty, value);
        }


        public ThermostatEnduserGeofencingView() {
            SetupUI();
        }


        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Drops the subscription made for the previous context, so a discarded page model can
            // no longer move this map. A null or foreign context leaves no subscription at all.
            _currentLocationPositionSubscription?.Dispose();
            _currentLocationPositionSubscription = null;
            if (BindingContext is ThermostatSettingsPageModel pageModel)
            {
                // The position stream goes through ThrottleFirst with a 500 ms window before it
                // reaches the map.
                _currentLocationPositionSubscription = pageModel.GetCurrentLocationPositionSubject().ThrottleFirst(TimeSpan.FromMilliseconds(500)).Subscribe(
                (Plugin.Geolocator.Abstractions.Position locationPosition) =>
                {
                    // A null position is ignored and the map keeps its last region.
                    if (locationPosition == null) return;
                    var destinationLocation = new Xamarin.Forms.GoogleMaps.Position(locationPosition.Latitude, locationPosition.Longitude);
                    // The Geolocator position is converted to a GoogleMaps position, and the span
                    // radius is 1.5 times the geofence radius. For example, a radius of 200 gives
                    // a 300 m span, so the fence sits inside the visible area with a margin. The
                    // map animates to the new region.
                    _geofencingMap.Map.MoveToRegion(MapSpan.FromCenterAndRadius(destinationLocation, new Xamarin.Forms.GoogleMaps.Distance(GeofencingRadius * 1.5)), true);
                });
            }
        }


        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // OnPropertyChanged fires for every property, so only the two geofencing bindable
            // properties are let through. A null name is skipped.
            if (propertyName != null && (propertyName.Equals(GeofencingRadiusProperty.PropertyName) || (propertyName.Equals(GeofencingLocationProperty.PropertyName))))
            {
                // Only the radius goes into the localized format string, so a location change
                // re-renders the same radius text.
                _geofencingRadiusActionLabel.Text = string.Format(
                    AppLocalizations.thermostat_settings_page_geofencing_radius_status,
                    GeofencingRadius.ToString()
                );
            }
        }


        void SetupUI()
        {
            // These bindings resolve against whatever binding context the view inherits. TwoWay
            // mode means local sets flow back to the model.
            this.SetBinding(GeofencingRadiusProperty, new Xamarin.Forms.Binding("GeofencingRadius"));
            this.SetBinding(GeofencingLocationProperty, new Xamarin.Forms.Binding("GeofencingLocationAddress"));

            // Rotate and scroll gestures are off and the radius overlay is hidden, so the map only
            // moves when the location subscription moves it.
            _geofencingMap = new GeofencingMap
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RadiusAreaIsVisible = false,
                Map =
                {
                    UiSettings = {
                        RotateGesturesEnabled = false,
                        ScrollGesturesEnabled = false
                    }
                }
            };
            // The map style follows the model's MapStyle property.
            _geofencingMap.Map.SetBinding(Map.MapStyleProperty,  new Binding(nameof(ThermostatSettingsPageModel.MapStyle)));

            var geofencingEnabledLabel = new Xamarin.Forms.Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, UIConstants.Padding16, 0, 0),
                Text = AppLocalizations.thermostat_settings_page_geofencing_enabled
            };

            _geofencingRadiusActionLabel = new HtmlLabel
            {
                Style = UIConstants.Regular12TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding8, UIConstants.Padding32, UIConstants.Padding16)
            };

            var geofencingMapContentView = new ExtendedContentView
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = UIConstants.Padding8,
                CornerRadius = UIConstants.DefaultCornerRadius,
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = UIConstants.Padding8,
                    Children =
                    {
                        _geofencingMap,
                        geofencingEnabledLabel,
                        _geofencingRadiusActionLabel
                    }
                }
            };

            var geofencingDevicesList = new DataSwitchView
            {
                Text = AppLocalizations
                        .thermostat_advanced_settings_page_geofencing_enabling_device_header,
                Subtext = AppLocalizations
                        .thermostat_advanced_settings_page_geofencing_enabling_device_subheader
            };
            
            // The switch state binds TwoWay to EnablingCurrentDevice, and the toggle also runs
            // EnablingCurrentDeviceCommand.
            geofencingDevicesList.SetBinding(DataSwitchView.IsSwitchOnProperty, new Binding(nameof(ThermostatSettingsPageModel.EnablingCurrentDevice), BindingMode.TwoWay));
            geofencingDevicesList.SetBinding(DataSwitchView.SwitchCommandProperty, new Binding(nameof(ThermostatSettingsPageModel.EnablingCurrentDeviceCommand)));

            var devicesListHeaderLabel = new Xamarin.Forms.Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding32, UIConstants.Padding8)
            };
            devicesListHeaderLabel.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding(nameof(ThermostatSettingsPageModel.DevicesListHeaderText)));

            // Rows are recycled and may differ in height. The list scrolls only on Android,
            // because everywhere else the outer ScrollView does the scrolling.
            var devicesList = new ExtendedListView(ListViewCachingStrategy.RecycleElement)
            {
                VerticalOptions = LayoutOptions.Start,
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent,
                SeparatorVisibility = SeparatorVisibility.None,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                ScrollingEnabled = Device.RuntimePlatform.Equals("Android")
            };
            // Clears the selection right after each pick, so no row stays highlighted and the same
            // row can be picked again.
            devicesList.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null;
            };
            devicesList.SetBinding(Xamarin.Forms.ListView.ItemTemplateProperty, new Binding(nameof(ThermostatSettingsPageModel.GeofencingEnabledDeviceDataTemplate)));
            devicesList.SetBinding(Xamarin.Forms.ListView.ItemsSourceProperty, new Binding(nameof(ThermostatSettingsPageModel.GeofencingEnabledDevices)));
            // The list height comes from the model, because the list sits inside a ScrollView and
            // cannot size itself to fit its rows.
            devicesList.SetBinding(Xamarin.Forms.VisualElement.HeightRequestProperty, new Binding(nameof(ThermostatSettingsPageModel.GeofencingDevicesListHeight)));

            var devicesListContentView = new ExtendedContentView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                VerticalOptions = LayoutOptions.Start,
                Content = devicesList
            };

            var geofenceMainLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(UIConstants.Padding5, UIConstants.Padding24, UIConstants.Padding5, 0),
                Padding = new Thickness(0, 0, 0, UIConstants.Padding8),
                Spacing = UIConstants.Padding8,
                Children =
                {
                    geofencingMapContentView,
                    geofencingDevicesList,
                    devicesListHeaderLabel,
                    devicesListContentView
                }
            };
            // Wraps the whole stack in a ScrollView with the bar hidden, so the map, switch and
            // list scroll as one.
            Content = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = geofenceMainLayout
            };
        }
    }
}
