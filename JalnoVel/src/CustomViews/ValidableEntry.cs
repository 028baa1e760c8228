/*
 * Wraps an ExtendedEntry so that validation behaviours can be attached to the wrapper. ShowError
 * gives the inner entry a border in the failure colour and RemoveError takes it away again.
 */
using JalnoVel.Libraries.Renderers;
using JalnoVel.Pages;
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    public class ValidableEntry : ContentView
    {
        private ExtendedEntry _extendedEntry;

        public ExtendedEntry ExtendedEntry
        {
            get => _extendedEntry;
            set
            {
                _extendedEntry = value;
                Content = _extendedEntry;
            }
        }

        public void ShowError()
        {
            if (_extendedEntry == null) return;

            _extendedEntry.BorderColor = UIConstants.FailureTextColor;
            _extendedEntry.BorderWidth = UIConstants.Padding2;
        }

        public void RemoveError()
        {
            if (_extendedEntry == null) return;

            _extendedEntry.BorderColor = Color.Transparent;
            _extendedEntry.BorderWidth = 0;
        }
    }
}
