/*
 * Provides a base page that picks platform font names, draws a blurred full-screen background
 * image, hides the navigation bar and forces orientation when shown. The constructor sets the
 * fonts before building the layout. OnAppearing reads the ForceLandscape field, so a subclass must
 * set it before the page appears. Back presses go to a CommonBasePageModel's subject when one is
 * the binding context.
 */
using System.Reactive;
using FreshMvvm;
using JalnoVel.Helpers;
using JalnoVel.Libraries;
using JalnoVel.PageModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace JalnoVel.Pages
{
    public class BasePage : Evdelia.Renderers.ExtendedPage
    {
        public bool ForceLandscape = false;

        public int StatusBarHeightRequest { get; set; }
        public string SemiBold { get; set; }
        public string LightItalic { get; set; }
        public string Regular { get; set; }

        public BasePage() : base()
        {
            // Platforms other than iOS and Android leave the three font names null.
            switch (Device.RuntimePlatform)
            {
                case "iOS":
                    SemiBold = UIConstants.IOSSemiBold;
                    LightItalic = UIConstants.IOSLightItalic;
                    Regular = UIConstants.IOSRegular;
                    break;
                case "Android":
                    SemiBold = UIConstants.AndroidSemiBold;
                    LightItalic = UIConstants.AndroidLightItalic;
                    Regular = UIConstants.AndroidRegular;
                    break;
            }

            SetupUI();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the default back navigation does
            // not run; the page model reacts through its subject instead.
            if (BindingContext is CommonBasePageModel commonBasePageModel)
            {
                commonBasePageModel.GetOnBackPressedSubject().OnNext(Unit.Default);
                return true;
            }

            return base.OnBackButtonPressed();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (ForceLandscape)
            {
                DependencyService.Get<IOrientationHelper>().ForceLandscape();
            }
            else
            {
                DependencyService.Get<IOrientationHelper>().ForcePortrait();
            }
        }

        private void SetupUI()
        {
            // The status bar spacer height applies only on iOS devices other than iPhone X; on
            // iPhone X, safe-area insets are turned on instead.
            StatusBarHeightRequest = (Device.RuntimePlatform == Device.iOS && !App.IsiPhoneX) ? UIConstants.StatusBarHeight : 0;
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(App.IsiPhoneX);
            SetValue(Xamarin.Forms.NavigationPage.HasNavigationBarProperty, false);


            // A subclass that assigns Content replaces this layout, background included.
            var mainLayout = new AbsoluteLayout();

            var mainBackground = new Image
            {
                Aspect = Aspect.AspectFill,
                Source = "background_blur",
            };
            AbsoluteLayout.SetLayoutBounds(mainBackground, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainBackground, AbsoluteLayoutFlags.All);
            mainLayout.Children.Add(mainBackground);

            Content = mainLayout;
        }
    }
}
