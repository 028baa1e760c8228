// Stands in for Rg.Plugins.Popup's PopupPage: a ContentPage shown on the popup stack; a background click asks
// OnBackgroundClicked whether to close it.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage), new ScaleAnimation());

        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        public IPopupAnimation Animation
        {
            get => (IPopupAnimation)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        public PopupPage()
        {
            BackgroundColor = Color.FromHex("#80000000");
        }

        protected virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;

        // What the platform calls when the dimmed background around the content is tapped.
        public async Task SendBackgroundClick()
        {
            if (OnBackgroundClicked())
                await PopupNavigation.Instance.RemovePageAsync(this);
        }
    }
}
