/*
 * Builds a form of two masked password entries, one for the current password and one for the new
 * one, stacked with a fixed margin and spacing. SetupUI runs once from the constructor and calls
 * CreatePasswordDataField for each field. Each field's text is bound by property name to whatever
 * BindingContext the view inherits, so the view itself keeps no password state.
 */
using JalnoVel.Libraries.Renderers;
using JalnoVel.Resources;
using Xamarin.Forms;

namespace JalnoVel.Pages.UserProfilePages
{
    /// <summary>
    /// Edit password view.
    /// </summary>
    public class EditPasswordView : ContentView
    {
        public EditPasswordView()
        {
            SetupUI();
        }

        #region setup functions

        /// <summary>
        /// Setups the user interface.
        /// </summary>
        private void SetupUI()
        {
            var currentPasswordField = CreatePasswordDataField(AppLocalizations.user_profile_page_current_password, AppLocalizations.user_profile_page_current_password_placeholder, "CurrentPasswordText");
            var newPasswordField = CreatePasswordDataField(AppLocalizations.user_profile_page_new_password, AppLocalizations.user_profile_page_new_password_placeholder, "NewPasswordText");

            // The same Padding32 constant is cast to Thickness for the outer margin and to double
            // for the gap between the two fields.
            var mainStackLayout = new StackLayout
            {
                Margin = (Thickness)UIConstants.Padding32,
                Spacing = (double)UIConstants.Padding32,
                Children =
                {
                    currentPasswordField,
                    newPasswordField
                }
            };

            Content = mainStackLayout;
        }

        /// <summary>
        /// Creates the password data field.
        /// </summary>
        /// <param name="headerString">Header string.</param>
        /// <param name="placeholderString">Placeholder string.</param>
        /// <param name="bindingText">Binding text.</param>
        private View CreatePasswordDataField(string headerString, string placeholderString, string bindingText) 
        {
            var headerLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                Text = headerString,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };

            var passwordEntry = new ExtendedEntry
            {
                Style = UIConstants.SemiBold16DarkTealTextStyle,
                Placeholder = placeholderString,
                PlaceholderFontFamily = UIConstants.FontRegular,
                PlaceholderFontSize = UIConstants.FontSize14,
                CornerRadius = UIConstants.DefaultCornerRadius,
                BackgroundColor = Color.White,
                TintColor = UIConstants.DarkTealColor,
                HeightRequest = UIConstants.DefaultEntryHeight,
                IsPassword = true,
                ShowHidePasswordIsVisible = true
            };

            // No source is given, so the path (CurrentPasswordText or NewPasswordText) resolves
            // against the entry's inherited BindingContext. Entry.Text binds two-way by default,
            // so typed text is written back to that property.
            passwordEntry.SetBinding(Entry.TextProperty, new Binding(bindingText));

            // Puts the header above the entry and returns them as one View, so SetupUI can treat
            // each field as a single child.
            var mainStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = (double)UIConstants.Padding8,
                Children =
                {
                    headerLabel,
                    passwordEntry
                }
            };

            return mainStackLayout;
        }

        #endregion
    }
}
