/*
 * Builds a shared page frame that subclasses fill through three properties: HeaderBar,
 * ContentLayout and ButtonsBar each place a view into a private ContentView in the top, middle or
 * bottom row of a grid. The constructor builds the whole frame before any subclass constructor
 * runs, so those setters always find their containers in place. The grid sits over a blurred
 * background image inside an AbsoluteLayout, below a hidden top bar and an empty spacer bar.
 * Setting IsModal later swaps the blurred background for a solid dark teal colour and hides the
 * spacer.
 */
using JalnoVel.CustomViews;
using JalnoVel.Libraries.Renderers;
using JalnoVel.Models.Enum;
using JalnoVel.Resources;
using System.IO;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.Pages
{
    public class CommonBasePage : BasePage
    {
        /// <summary>
        /// Setting this replaces whatever is in the middle row. The getter returns the view that
        /// was last assigned, not its container.
        /// </summary>
        public View ContentLayout
        {
            get
            {
                return _ContentLayout;
            }
            set
            {
                _ContentLayout = value;
                _PrivateContentLayout.Content = _ContentLayout;
            }
        }

        public ActionBar HeaderBar
        {
            get
            {
                return _headerBar;
            }
            set
            {
                this._headerBar = value;
                // The bar's loader flag follows HeaderBarLoaderIsRunning on the page's binding
                // context, so the view model can drive the spinner without holding a reference to
                // the bar.
                _headerBar.SetBinding(ActionBar.LoaderIsRunningProperty, new Binding("HeaderBarLoaderIsRunning"));
                _PrivateHeaderBar.Content = _headerBar;
            }
        }

        public ActionBar ButtonsBar
        {
            get
            {
                return this._buttonsBar;
            }
            set
            {
                this._buttonsBar = value;
                _PrivateButtonsBar.Content = _buttonsBar;
            }
        }

        public bool IsModal
        {
            get => (bool)GetValue(IsModalProperty);
            set => SetValue(IsModalProperty, value);
        }

        /// <summary>
        /// The default is false, so the frame starts with its non-modal look. OnPropertyChanged
        /// only acts when a caller sets the value to true or back to false.
        /// </summary>
        public static readonly BindableProperty IsModalProperty = BindableProperty.Create("IsModal", typeof(bool), typeof(CommonBasePage));


        private Grid _topBar;
        private ContentView _emptyNavigationBar;
        private Image _backgroundImage;
        private ContentView _PrivateContentLayout;
        private View _ContentLayout;
        private ContentView _PrivateHeaderBar;
        private ActionBar _headerBar;
        private ContentView _PrivateButtonsBar;
        private ActionBar _buttonsBar;

        public CommonBasePage()
        {
            this.SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // All other property changes, including those raised by bindings on this page, leave
            // the layout untouched.
            if (!propertyName.Equals(IsModalProperty.PropertyName))
                return;

            if (IsModal)
            {
                // On iOS, the page-level background image set in SetupUI would still show behind
                // the solid colour, so it is cleared here.
                if (Device.RuntimePlatform.Equals("iOS"))
                {
                    this.BackgroundImageSource = "";
                }

                this._backgroundImage.IsVisible = false;
                this.BackgroundColor = UIConstants.DarkTealColor;
                this._topBar.IsVisible = false;
                this._emptyNavigationBar.IsVisible = false;
            }
            else
            {
                this._backgroundImage.IsVisible = true;
                // The top bar stays hidden in both states. Only the spacer and the background
                // image switch back.
                this._topBar.IsVisible = false;
                this._emptyNavigationBar.IsVisible = true;
            }
        }

        private void SetupUI()
        {
            var helpButton = new ExtendedContentView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Text = "?",
                    Style = UIConstants.Bold20TextStyle,
                }
            };
            helpButton.SetBinding(ExtendedContentView.CommandProperty, new Binding("HelpButtonCommand"));

            var helpIcon = new Image()
            {
                Source = "logo",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            // The bar has three columns: 50 wide at each edge and the rest in the middle, with the
            // logo in the centre column. It is built hidden.
            this._topBar = new Grid
            {
                HeightRequest = UIConstants.ActionBarHeight,
                Margin = new Thickness(UIConstants.Padding5, 0, UIConstants.Padding5, 0)
            };

            this._topBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            this._topBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            this._topBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            this._topBar.Children.Add(helpIcon, 1, 0);

            this._topBar.IsVisible = false;

            // A transparent block of action-bar height that only reserves vertical space above the
            // main layout while the page is not modal.
            this._emptyNavigationBar = new ContentView()
            {
                HeightRequest = UIConstants.ActionBarHeight,
                Margin = new Thickness(UIConstants.Padding5, 0, UIConstants.Padding5, 0),
                BackgroundColor = Color.Transparent
            };
            this._emptyNavigationBar.IsVisible = true;

            this._PrivateHeaderBar = new ContentView()
            {
                Margin = new Thickness(UIConstants.Padding5, UIConstants.Padding5, UIConstants.Padding5, UIConstants.Padding2)
            };

            // Clipping keeps subclass content inside the middle row so it does not draw over the
            // header or button bar.
            this._PrivateContentLayout = new ContentView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsClippedToBounds = true
            };

            this._PrivateButtonsBar = new ContentView()
            {
                Margin = new Thickness(UIConstants.Padding5, UIConstants.Padding2, UIConstants.Padding5, UIConstants.Padding5)
            };

            // Proportional bounds of 0,0,1,1 with all flags set make the image cover the whole
            // AbsoluteLayout.
            this._backgroundImage = new Image { Source = "background_blur", Aspect = Aspect.AspectFill, IsVisible = false };
            AbsoluteLayout.SetLayoutBounds(this._backgroundImage, new Rectangle(0f, 0f, 1f, 1f));
            AbsoluteLayout.SetLayoutFlags(this._backgroundImage, AbsoluteLayoutFlags.All);

            // The Auto, Star and Auto rows let the header and button bars take their natural
            // height and give the content whatever is left. The single column is fixed to the main
            // page width read at construction when one is known, else it takes the full width, so
            // it does not follow later size changes.
            var placeHolderLayout = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = (Application.Current?.MainPage?.Width ?? -1) > 0 ? new GridLength(Application.Current.MainPage.Width) : new GridLength(1, GridUnitType.Star) }
                },
                Children =
                {
                    { this._PrivateHeaderBar, 0, 0 },
                    { this._PrivateContentLayout, 0, 1},
                    { this._PrivateButtonsBar, 0, 2},
                }
            };

            AbsoluteLayout.SetLayoutBounds(placeHolderLayout, new Rectangle(0f, 0f, 1f, 1f));
            AbsoluteLayout.SetLayoutFlags(placeHolderLayout, AbsoluteLayoutFlags.All);

            // Children draw in order, so the background image lies under the grid.
            var mainLayout = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    this._backgroundImage,
                    placeHolderLayout
                }
            };

            // The top padding of StatusBarHeightRequest keeps everything below the status bar.
            var content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Padding = new Thickness(0, StatusBarHeightRequest, 0, 0),
                Children =
                {
                    this._topBar,
                    this._emptyNavigationBar,
                    mainLayout
                }
            };

            if (Device.RuntimePlatform.Equals("iOS"))
            {
                this.BackgroundImageSource = "background_blur";
            }

            // The image is turned on here on every platform. On iOS this is in addition to the
            // page background image.
            this._backgroundImage.IsVisible = true;

            // Content is set only once. Subclasses must use the three bar properties rather than
            // replacing Content, or the frame is lost.
            base.Content = content;
        }
    }
}
