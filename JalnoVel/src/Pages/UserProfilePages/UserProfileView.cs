/*
 * Shows a user's profile as a read-only card above a column of action buttons. The card has three
 * sections separated by thin dividers: name, email and phone; then birth date, gender and address
 * in a two-column grid; then job and job specialization side by side. All text and commands come
 * from bindings on paths under User or on command properties, so the view depends on a
 * BindingContext set elsewhere. CreateDataField builds the labelled fields, and the edit data,
 * edit password, delete account and logout buttons forward taps to bound commands.
 */
using JalnoVel.CustomViews;
using JalnoVel.Helpers.BindingConverters;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.Pages.UserProfilePages
{
    public class UserProfileView : ContentView
    {
        public UserProfileView()
        {
            SetupUI();
        }

        private void SetupUI()
        {
            // One implicit column and three auto-sized rows, one per label, so each row is only as
            // tall as its text.
            var userDataStack = new Grid
            {
                Padding = UIConstants.Padding8,
                RowDefinitions =
                {
                    new RowDefinition{ Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition{ Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition{ Height = new GridLength(1, GridUnitType.Auto) }
                }
            };

            // The top three labels bind with no converter, unlike the CreateDataField fields,
            // which always get one.
            var nameLabel = new Label
            {
                Style = UIConstants.Bold16TextStyle
            };
            nameLabel.SetBinding(Label.TextProperty, "User.FullName");

            var emailLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle
            };
            emailLabel.SetBinding(Label.TextProperty, "User.Email");

            var phoneLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle
            };
            phoneLabel.SetBinding(Label.TextProperty, "User.PhoneNumber");

            // Grid.Children.Add takes column then row, placing name, email and phone in rows 0, 1
            // and 2 of the single column.
            userDataStack.Children.Add(nameLabel, 0, 0);
            userDataStack.Children.Add(emailLabel, 0, 1);
            userDataStack.Children.Add(phoneLabel, 0, 2);

            // Two equal star columns and two auto rows: row 0 holds birth date and gender side by
            // side, and row 1 holds the address.
            var userSecondDataStack = new Grid
            {
                Padding = UIConstants.Padding8,
                RowSpacing = UIConstants.Padding8,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition{ Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition{ Height = new GridLength(1, GridUnitType.Auto) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) }
                }
            };

            var addressStack = CreateDataField(AppLocalizations.user_profile_page_address, "User.Address");
            // Birth date is formatted by DataStringConverter using
            // UIConstants.DefaultDateFormatString, and gender goes through EnumStringConverter for
            // the Gender enum. Address passes no converter and so gets EmptyStringConverter.
            var birthDateStack = CreateDataField(AppLocalizations.user_profile_page_birth_date, "User.BirthDate", new DataStringConverter(UIConstants.DefaultDateFormatString));
            var genderStack = CreateDataField(AppLocalizations.user_profile_page_gender, "User.Gender", new EnumStringConverter<Models.Enum.Gender>());

            // Positions are given as column, row: birth date at (0,0), gender at (1,0) and address
            // at (0,1).
            userSecondDataStack.Children.Add(birthDateStack, 0, 0);
            userSecondDataStack.Children.Add(genderStack, 1, 0);
            userSecondDataStack.Children.Add(addressStack, 0, 1);
            // Spanning both columns gives the address the full width of row 1 instead of only the
            // left half.
            Grid.SetColumnSpan(addressStack, 2);


            // With no row definitions, both job fields land in the single implicit row 0, each
            // taking half the width from the two star columns.
            var userThermostatDataStack = new Grid
            {
                Padding = UIConstants.Padding8,
                ColumnDefinitions =
                {
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) }
                }
            };

            var jobStack = CreateDataField(AppLocalizations.user_profile_page_job, "User.JobDescription");
            var jobSpecializationStack = CreateDataField(AppLocalizations.user_profile_page_job_specialization, "User.JobSpecializationDescription");

            userThermostatDataStack.Children.Add(jobStack, 0, 0);
            userThermostatDataStack.Children.Add(jobSpecializationStack, 1, 0);

            var stack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                Children =
                {
                    userDataStack,
                    new BoxView{ HeightRequest = 1, BackgroundColor = Color.White.MultiplyAlpha(0.4) },
                    userSecondDataStack,
                    new BoxView{ HeightRequest = 1, BackgroundColor = Color.White.MultiplyAlpha(0.4) },
                    userThermostatDataStack
                }
            };

            var frame = new ExtendedContentView
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                Padding = UIConstants.Padding8,
                VerticalOptions = LayoutOptions.Start,
                Content = stack
            };

            var editUserDataButton = new ButtonView
            {
                Text = AppLocalizations.edit_user_data_title,
                RightImageSource = "edit",
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor
            };
            editUserDataButton.SetBinding(ButtonView.ButtonTapCommandProperty, "EditDataButtonCommand");

            var editPasswordButton = new ButtonView
            {
                Text = AppLocalizations.edit_password_title,
                RightImageSource = "edit_password",
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor
            };
            editPasswordButton.SetBinding(ButtonView.ButtonTapCommandProperty, "EditPasswordButtonCommand");
            // Only the password button has a visibility binding; the other three buttons have
            // none.
            editPasswordButton.SetBinding(VisualElement.IsVisibleProperty, "EditPasswordButtonIsVisible");


            var deleteAccountButton = new ButtonView
            {
                Text = AppLocalizations.user_profile_page_delete_account,
                RightImageSource = "delete",
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor
            };
            deleteAccountButton.SetBinding(ButtonView.ButtonTapCommandProperty, "DeleteAccountButtonCommand");


            var logoutButton = new ButtonView
            {
                Text = AppLocalizations.generic_logout,
                RightImageSource = "logout",
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor
            };
            logoutButton.SetBinding(ButtonView.ButtonTapCommandProperty, "LogoutButtonCommand");

            Padding = UIConstants.Padding6;

            // Below the card the buttons follow in the order edit data, edit password, delete
            // account, logout, spaced by Padding8. The scroll view, with its bar hidden, keeps
            // them reachable when the content is taller than the screen.
            Content = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = UIConstants.Padding8,
                    Children =
                    {
                        frame,
                        editUserDataButton,
                        editPasswordButton,
                        deleteAccountButton,
                        logoutButton
                    }
                }
            };
        }

        /// <summary>
        /// Builds the same header/value pair as the thermostat view but has no divider child; here
        /// the caller adds the dividers between grids. A null converter becomes
        /// EmptyStringConverter, so every field's value passes through a converter.
        /// </summary>
        private View CreateDataField(string headerString, string bindingText, IValueConverter converter = null)
        {
            if (converter is null)
            {
                converter = new EmptyStringConverter();
            }

            var headerLabel = new Label
            {
                Style = UIConstants.Regular12TextStyle,
                Text = headerString
            };

            var dataLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle
            };
            // Only the value label is bound; the header text is fixed when the field is created.
            dataLabel.SetBinding(Label.TextProperty, new Binding(bindingText, BindingMode.Default, converter));

            return new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = UIConstants.Padding4,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    headerLabel,
                    dataLabel
                }
            };
        }
    }
}
