// Stands in for Rg.Plugins.Popup's platform entry points (Popup.Init, Popup.SendBackPressed) that the Android head calls.
using System;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(object context)
        {
        }

        // Back closes the top popup unless its OnBackButtonPressed returns true (or has closed it); with no popup the given handler runs.
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var stack = PopupNavigation.Instance.PopupStack;
            if (stack.Count > 0)
            {
                var page = stack.Last();
                // a page its own back handler already removed is not removed again (the real stack joins the running removal)
                if (!page.SendBackButtonPressed())
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (PopupNavigation.Instance.PopupStack.Contains(page))
                            await PopupNavigation.Instance.RemovePageAsync(page);
                    });
                return true;
            }
            backPressedHandler?.Invoke();
            return false;
        }
    }
}
