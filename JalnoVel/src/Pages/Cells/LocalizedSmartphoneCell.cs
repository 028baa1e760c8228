/*
 * Builds a list cell that shows a smartphone's name and then either a "current device" caption or
 * a delete icon. The caption shows when the smartphone's id matches the installation id passed in
 * at construction, and the delete icon shows otherwise. The constructor stores that id and builds
 * the view tree once. Each binding-context change then refreshes the name and switches which of
 * the two elements is visible. Tapping the delete icon passes the bound smartphone to the bindable
 * DeleteTapCommand, if a command is set and its CanExecute allows it.
 */
using System;
using System.Windows.Input;
using JalnoVel.Models;
using JalnoVel.Resources;
using Xamarin.Forms;

namespace JalnoVel.Pages.Cells
{
    public class LocalizedSmartphoneCell : ViewCell
    {
        /// <summary>
        /// One-way bindable property with a null default, so taps do nothing until a command is
        /// bound.
        /// </summary>
        public static readonly BindableProperty DeleteTapCommandProperty = BindableProperty.Create(nameof(DeleteTapCommand),
            typeof(ICommand), typeof(LocalizedSmartphoneCell), null,
            BindingMode.OneWay);

        public ICommand DeleteTapCommand
        {
            get => (ICommand)GetValue(DeleteTapCommandProperty);
            set => SetValue(DeleteTapCommandProperty, value);
        }
        
        private Label _nameLabel;

        private Label _currentDeviceLabel;
        private ContentView _rightImageLayout;

        /// <summary>
        /// Compared with each bound item's SmartphoneId to decide whether the cell stands for this
        /// installation's device.
        /// </summary>
        private string _installationUuid;

        /// <summary>
        /// Kept from the last binding context so the tap handler can pass it as the command
        /// parameter.
        /// </summary>
        private LocalizedSmartphone _localizedSmartphone;

        public LocalizedSmartphoneCell(string installationUuid)
        {
            _installationUuid = installationUuid;

            // Must run before any binding-context change, because OnBindingContextChanged writes
            // to the labels and layout this creates.
            SetupUI();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any other context type is ignored, which leaves the previous text, visibility and
            // _localizedSmartphone in place.
            if (BindingContext != null && BindingContext is LocalizedSmartphone localizedSmartphone)
            {
                _localizedSmartphone = localizedSmartphone;

                _nameLabel.Text = localizedSmartphone.SmartphoneName;
                
                // Exactly one of caption and delete icon is visible. For example, id "abc" with
                // installation id "abc" shows the caption and hides delete, so the current device
                // offers no delete tap.
                _currentDeviceLabel.IsVisible = _localizedSmartphone.SmartphoneId.Equals(_installationUuid);
                _rightImageLayout.IsVisible = !_localizedSmartphone.SmartphoneId.Equals(_installationUuid); 
            }
        }

        private void SetupUI()
        {
            _nameLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            _currentDeviceLabel = new Label
            {
                Style = UIConstants.Light10TextStyle, 
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                
                Text = AppLocalizations.thermostat_advanced_settings_page_geofencing_devices_list_current_device
            };

            var centerStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = UIConstants.Padding2,
                
                Children =
                {
                    _nameLabel, _currentDeviceLabel
                }
            };

            var leftImageLayout = new ContentView
            {
                HorizontalOptions = LayoutOptions.Start,
                
                Content = new Image
                {
                    Source = "device"
                }
            };
            
            _rightImageLayout = new ContentView
            {
                HorizontalOptions = LayoutOptions.End,

                Content = new Image
                {
                    Source = "delete"
                }
            };
            
            var deleteTapGesture = new TapGestureRecognizer();
            // CanExecute is checked with the same parameter as Execute. The parameter is null if
            // no smartphone has been bound yet.
            deleteTapGesture.Tapped += (sender, e) =>
            {
                if (DeleteTapCommand != null && DeleteTapCommand.CanExecute(_localizedSmartphone))
                {
                    DeleteTapCommand.Execute(_localizedSmartphone);
                }
            };
            // Only the delete image's wrapper responds to taps, so the gesture is unreachable
            // while that wrapper is hidden.
            _rightImageLayout.GestureRecognizers.Add(deleteTapGesture);

            var horizontalStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = UIConstants.Padding16,
                Padding = new Thickness(UIConstants.Padding16, 0),

                Children =
                {
                    leftImageLayout, centerStackLayout, _rightImageLayout
                }
            };

            // A 1-unit line at 40% white alpha, inset on both sides by Padding5.
            var horizontalSeparator = new ContentView
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(UIConstants.Padding5, 0),
                Content = new BoxView
                {
                    BackgroundColor = Color.White.MultiplyAlpha(0.4),
                    HeightRequest = 1
                }
            };

            // The star row fills the fixed cell height left over after the Auto row, which sizes
            // to the separator at the bottom.
            View = new Grid()
            {
                RowSpacing = 0,
                HeightRequest = UIConstants.DefaultItemListCellHeight,

                RowDefinitions =
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                },

                Children =
                {
                    {horizontalStackLayout, 0, 0},
                    {horizontalSeparator, 0, 1},
                }
            };
        }
    }
}
