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

        // Back closes the top popup unless its OnBackButtonPressed returns true; with no popup the given handler runs.
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var stack = PopupNavigation.Instance.PopupStack;
            if (stack.Count > 0)
            {
                if (!stack.Last().SendBackButtonPressed())
                    Device.BeginInvokeOnMainThread(async () => await PopupNavigation.Instance.PopAsync());
                return true;
            }
            backPressedHandler?.Invoke();
            return false;
        }
    }
}
