/*
 * Builds a full-screen login screen by stacking three views in an AbsoluteLayout: a blurred
 * background image, a web view that fills the page, and a small home button pinned to the top-left
 * corner. The page keeps no state. The web view's visibility, source and navigation commands, and
 * the home button's visibility and command, all come from bindings to the BindingContext by
 * property name, so the view model drives the login flow.
 */
using System;

using Evdelia.Renderers;

using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace JalnoVel.Pages
{
    /// <summary>
    /// Page of the login.
    /// </summary>
    public class LoginPage : BasePage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginPage"/> class.
        /// </summary>
        public LoginPage()
        {
            // Bindings are set here before any BindingContext exists, and they resolve once one is
            // assigned.
            SetupUI();

        }

        #endregion

        #region Methods

        /// <summary>
        /// Setups the user interface.
        /// </summary>
        private void SetupUI()
        {
            var contentLayout = new AbsoluteLayout();

            ExtendedWebView webView = new ExtendedWebView();
            webView.SetBinding(IsVisibleProperty, "LoginWebViewIsVisible");
            // TwoWay lets a source changed by navigating inside the web view flow back into
            // LoginWebViewSource.
            webView.SetBinding(WebView.SourceProperty, "LoginWebViewSource", BindingMode.TwoWay);
            webView.SetBinding(ExtendedWebView.NavigatedCommandProperty, "LoginWebViewNavigatedCommand");
            webView.SetBinding(ExtendedWebView.NavigatingCommandProperty, "LoginWebViewNavigatingCommand");
            // Bounds (0, 0, 1, 1) with all flags proportional make the web view cover the whole
            // layout.
            AbsoluteLayout.SetLayoutBounds(webView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(webView, AbsoluteLayoutFlags.All);

            var tintedImage = new Libraries.Renderers.TintedImage
            {
                Source = "go_home",
                TintColor = UIConstants.DarkTealColor,
                InputTransparent = true
            };

            var homeButtonView = new ExtendedContentView
            {
                BackgroundColor = Color.White,
                CornerRadius = UIConstants.Padding6,
                Padding = UIConstants.Padding4,
                Content = tintedImage,
                HeightRequest = 24,
                WidthRequest = 24,
                Margin = new Thickness(UIConstants.Padding4, UIConstants.Padding16)
            };
            homeButtonView.SetBinding(IsVisibleProperty, "HomeButtonIsVisible");
            homeButtonView.SetBinding(ExtendedContentView.CommandProperty, "HomeButtonCommand");
            // Only the position is proportional, so (0, 0) pins the button to the top-left corner
            // while AutoSize lets it take its 24 by 24 request plus margin.
            AbsoluteLayout.SetLayoutBounds(homeButtonView, new Rectangle(0, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(homeButtonView, AbsoluteLayoutFlags.PositionProportional);

            var backgroundImage = new Image
            {
                Source = "background_blur",
                Aspect = Aspect.AspectFill
            };
            AbsoluteLayout.SetLayoutBounds(backgroundImage, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(backgroundImage, AbsoluteLayoutFlags.All);

            // Children added later draw on top: the background is at the back, the web view over
            // it, and the home button above both, so the background shows whenever the web view is
            // hidden.
            contentLayout.Children.Add(backgroundImage);
            contentLayout.Children.Add(webView);
            contentLayout.Children.Add(homeButtonView);

            // Only on iOS is the page background color set here.
            if (Device.RuntimePlatform.Equals("iOS"))
                BackgroundColor = UIConstants.DarkTealColor;

            Content = contentLayout;
        }

        #endregion
    }
}
