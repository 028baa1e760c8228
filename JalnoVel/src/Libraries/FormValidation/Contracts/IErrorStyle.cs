/*
 * Validation display contract: shows an error message on a given view and later removes it again.
 */
using Xamarin.Forms;

namespace JalnoVel.Libraries.FormValidation.Contracts
{
    /// <summary>
    /// IErrorStyle
    /// </summary>
    public interface IErrorStyle
    {
        void ShowError(View view, string message);

        void RemoveError(View view);
    }
}
