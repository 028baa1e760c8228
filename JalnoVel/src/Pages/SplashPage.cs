/*
 * Builds a static splash screen in an AbsoluteLayout: a full-screen background image with a
 * vertical stack layered over it, holding two images at the top, a running activity indicator and
 * an image at the bottom. It uses no bindings and is built once from the constructor. The
 * indicator spins from the start, and nothing here stops it.
 */
using Evdelia.Renderers;

using Xamarin.Forms;

namespace JalnoVel.Pages
{
    /// <summary>
    /// Splash page.
    /// </summary>
    public class SplashPage : BasePage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SplashPage"/> class.
        /// </summary>
        public SplashPage()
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

            var wrapper = new AbsoluteLayout();

            // Background image
            var background = new Image
            {
                Aspect = Aspect.AspectFill,
                Source = "background"
            };

            // Proportional bounds (0, 0, 1, 1) stretch the background over the whole page, and
            // AspectFill crops the image instead of leaving bars.
            AbsoluteLayout.SetLayoutBounds(background, new Rectangle(0, 0, 1f, 1f));
            AbsoluteLayout.SetLayoutFlags(background, AbsoluteLayoutFlags.All);

            // Zenbeto logo
            var logo = new Image
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                Source = "logo_splashscreen",
                Aspect = Aspect.AspectFit
            };

            // ThermoICE logo
            var thermoice = new Image
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Source = "thermoice_splashscreen",
                Aspect = Aspect.AspectFit
            };

            // Loader
            var indicator = new ActivityIndicator
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Center,
                Margin = UIConstants.Padding32,
                Color = Color.White,
                IsRunning = true
            };

            // Bottom logo
            var logoBottom = new Image
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Center,
                Source = "logo_zenbeto",
                Aspect = Aspect.AspectFit
            };

            // Container
            var container = new StackLayout
            {
                Children = { logo, thermoice, indicator, logoBottom },
                Margin = new Thickness(0, 90, 0, 50),
                Spacing = 10f
            };

            // The stack also fills the page, and its margin keeps its items 90 units from the top
            // and 50 from the bottom. The second image's StartAndExpand takes the spare height,
            // which pushes the indicator and the bottom image down.
            AbsoluteLayout.SetLayoutBounds(container, new Rectangle(0, 0, 1f, 1f));
            AbsoluteLayout.SetLayoutFlags(container, AbsoluteLayoutFlags.All);

            // The background is added first so the stack draws on top of it.
            wrapper.Children.Add(background);
            wrapper.Children.Add(container);

            Content = wrapper;
        }

        #endregion
    }
}
