/*
 * Forwards error show and hide requests to ValidableEntry controls; the message text is not used,
 * and any other view is ignored.
 */
namespace JalnoVel.Libraries.FormValidation.Implementations
{
    using Contracts;
    using JalnoVel.CustomViews;
    using Xamarin.Forms;

    public class BasicErrorStyle : IErrorStyle
    {
        public void ShowError(View view, string message)
        {
            if (!(view is ValidableEntry entry)) return;
            entry.ShowError();
        }

        public void RemoveError(View view)
        {
            if (!(view is ValidableEntry entry)) return;
            entry.RemoveError();
        }
    }
}
