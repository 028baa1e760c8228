/*
 * Shows one Wi-Fi network as a list row with an icon, its SSID and a divider, and forwards taps to
 * CellTapCommand. There is no constructor, so the view is built inside OnBindingContextChanged:
 * each change of binding context replaces View with a fresh tree, and the SSID is filled only when
 * the new context is a WiFiNetwork. Taps pass the stored network to the command after a null and
 * CanExecute check.
 */
using System.Windows.Input;
using JalnoVel.Models;
using Xamarin.Forms;

namespace JalnoVel.Pages.Cells
{
    public class WiFiCell : ViewCell
    {
        private Label _ssidLabel;

        /// <summary>
        /// Last bound network, used as the parameter for CellTapCommand.
        /// </summary>
        private WiFiNetwork WiFiNetwork { get; set; }

        public static readonly BindableProperty CellTapCommandProperty = BindableProperty.Create( propertyName: nameof( CellTapCommand ), returnType: typeof( ICommand ), declaringType: typeof( WiFiCell ), defaultValue: null, defaultBindingMode: BindingMode.OneWay );

        public ICommand CellTapCommand
        {
            get => ( ICommand )GetValue( CellTapCommandProperty );
            set => SetValue( CellTapCommandProperty, value );
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Rebuilt before the type check, so a context that is not a WiFiNetwork still gets a
            // new view, with an empty SSID label.
            this.SetupUI();

            if ( !( BindingContext is WiFiNetwork _network ) ) return;

            this.WiFiNetwork = _network;
            this._ssidLabel.Text = this.WiFiNetwork.SSID;
        }

        private void SetupUI()
        {
            this._ssidLabel = new Label
            {
                Style = UIConstants.Regular16TextStyle,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var _content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = UIConstants.Padding16,
                Padding = new Thickness( horizontalSize: UIConstants.Padding16, verticalSize: 0 ),
                Children =
                {
                    new Image
                    {
                        Source = "wifi_network",
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    },
                    _ssidLabel
                }
            };

            var _containerBase = new ContentView
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness( horizontalSize: UIConstants.Padding5, verticalSize: 0 ),
                Content = new BoxView
                {
                    BackgroundColor = Color.White.MultiplyAlpha( alpha: 0.4d ),
                    HeightRequest = 1
                }
            };

            // The Star row takes the cell height left after the Auto row's one-unit divider.
            var _wrapper = new Grid
            {
                RowSpacing = 0,
                HeightRequest = UIConstants.DefaultItemListCellHeight,
                BackgroundColor = Color.Transparent,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength( 1, GridUnitType.Star ) },
                    new RowDefinition { Height = new GridLength( 1, GridUnitType.Auto ) }
                },
                Children =
                {
                    { _content, 0, 0 },
                    { _containerBase, 0, 1 }
                }
            };

            // The handler reads WiFiNetwork at tap time, not when attached, so it sees the value
            // stored just after SetupUI returns.
            _wrapper.GestureRecognizers.Add( new TapGestureRecognizer
            {
                Command = new Command( execute: () =>
                {
                    if ( CellTapCommand != null && CellTapCommand.CanExecute( parameter: this.WiFiNetwork ) )
                    {
                        CellTapCommand.Execute( parameter: this.WiFiNetwork );
                    }
                } )
            });

            View = _wrapper;
        }
    }
}
