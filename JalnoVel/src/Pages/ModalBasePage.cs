using System;

using CarouselView.FormsPlugin.Abstractions;

using Evdelia.Renderers;

using JalnoVel.Libraries.Renderers;
using JalnoVel.Resources;

using Xamarin.Forms;

namespace JalnoVel.Pages
{
    /// <summary>
    /// Modal base page.
    /// </summary>
    public class ModalBasePage : CommonBasePage
    {
        #region Members
        /// <summary>
        /// The header label.
        /// </summary>
        private MR.Gestures.Label _headerLabel;
        /// <summary>
        /// The subheader label.
        /// </summary>
        private MR.Gestures.Label _subheaderLabel;
        private static readonly BindableProperty CarouselScrolledProperty =
            BindableProperty.Create("CarouselScrolled", typeof(bool), typeof(ModalBasePage), default(bool), BindingMode.OneWay);

        /// <summary>
        /// The content carousel.
        /// </summary>
        private CarouselViewControl _contentCarousel;

        /// <summary>
        /// The close page button.
        /// </summary>
        private ExtendedContentView _closePageButton;
        /// <summary>
        /// The prev page button.
        /// </summary>
        private ExtendedContentView _prevPageButton;
        /// <summary>
        /// The done page button.
        /// </summary>
        private ExtendedContentView _donePageButton;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the header label.
        /// </summary>
        /// <value>The header label.</value>
        public MR.Gestures.Label HeaderLabel
        {
            get => _headerLabel;
            set => _headerLabel = value;
        }
        /// <summary>
        /// Gets or sets the subheader label.
        /// </summary>
        /// <value>The subheader label.</value>
        public MR.Gestures.Label SubheaderLabel
        {
            get => _subheaderLabel;
            set => _subheaderLabel = value;
        }

        /// <summary>
        /// Gets or sets the content carousel.
        /// </summary>
        /// <value>The content carousel.</value>
        public CarouselViewControl ContentCarousel
        {
            get => _contentCarousel;
            set => _contentCarousel = value;
        }

        /// <summary>
        /// Gets or sets the close page button.
        /// </summary>
        /// <value>The close page button.</value>
        public ExtendedContentView ClosePageButton
        {
            get => _closePageButton;
            set => _closePageButton = value;
        }
        /// <summary>
        /// Gets or sets the prev page button.
        /// </summary>
        /// <value>The prev page button.</value>
        public ExtendedContentView PrevPageButton
        {
            get => _prevPageButton;
            set => _prevPageButton = value;
        }
        /// <summary>
        /// Gets or sets the done page button.
        /// </summary>
        /// <value>The done page button.</value>
        public ExtendedContentView DonePageButton
        {
            get => _donePageButton;
            set => _donePageButton = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the carousel is scrolled to the last element or not.
        /// </summary>
        /// <value><c>true</c> if carousel is scrolled; otherwise, <c>false</c>.</value>
        public bool CarouselScrolled
        {
            get => (bool)GetValue(CarouselScrolledProperty);
            set => SetValue(CarouselScrolledProperty, value);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ModalBasePage"/> class.
        /// </summary>
        public ModalBasePage()
        {
            SetupUI();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Setups the user interface.
        /// </summary>
        private void SetupUI()
        {
            HeaderBar = new CustomViews.ActionBar
            {
                IsModalStyle = true
            };

            ButtonsBar = new CustomViews.ActionBar
            {
                IsModalStyle = true
            };

            ClosePageButton = new ExtendedContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new TintedImage
                {
                    Source = "cancel",
                    TintColor = UIConstants.DarkTealColor,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = 20,
                    InputTransparent = true
                }
            };
            ClosePageButton.SetBinding(ExtendedContentView.CommandProperty, "ClosePageButtonCommand");

            PrevPageButton = new ExtendedContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new TintedImage
                {
                    Source = "back",
                    TintColor = UIConstants.DarkTealColor,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = 20,
                    InputTransparent = true
                }
            };
            PrevPageButton.SetBinding(ExtendedContentView.CommandProperty, "PreviousPageButtonCommand");

            DonePageButton = new ExtendedContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new TintedImage
                {
                    Source = "done",
                    TintColor = UIConstants.DarkTealColor,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = 20,
                    InputTransparent = true
                }
            };
            DonePageButton.SetBinding(ExtendedContentView.CommandProperty, "DonePageButtonCommand");
            DonePageButton.SetBinding(IsEnabledProperty, "DonePageButtonIsEnabled");

            ContentCarousel = new CarouselViewControl
            {
                Orientation = CarouselViewOrientation.Horizontal,
                IsSwipeEnabled = false
            };
            ContentCarousel.SetBinding(CarouselViewControl.PositionProperty, "CarouselPosition", BindingMode.TwoWay);
            this.SetBinding(CarouselScrolledProperty, "CarouselScrolled", BindingMode.TwoWay);

            ContentCarousel.Scrolled += (object sender, CarouselView.FormsPlugin.Abstractions.ScrolledEventArgs args) =>
            {
                CarouselScrolled = args.NewValue.Equals(100);
            };

            ContentLayout = ContentCarousel;
        }
        #endregion
    }
}
