/*
 * Drives a three-view carousel: the profile view, the password editor and the data editor. SetupUI
 * builds the shared header labels, both action bars, the carousel templates and one
 * ValidationGroupBehavior that is used by both the data editor and the Done button. When a
 * UserProfilePageModel becomes the binding context, the page subscribes to its carousel position.
 * For each known position, it rebuilds the header and button bars and rebinds the Done button's
 * enabled state.
 */
using System.Collections.Generic;
using System.Reactive.Concurrency;
using JalnoVel.CustomViews;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Libraries.FormValidation;
using JalnoVel.Resources;
using System;
using Xamarin.Forms;
using JalnoVel.PageModels.UserProfilePageModels;

namespace JalnoVel.Pages.UserProfilePages
{
    public class UserProfilePage : ModalBasePage
    {
        #region UI elements

        private Label _headerLabel;
        private Label _subheaderLabel;

        #endregion

        #region main mechanics

        /// <summary>
        /// Created in SetupUI before the carousel templates, so the third template and the
        /// position-2 Done binding refer to the same instance.
        /// </summary>
        private ValidationGroupBehavior _userDataValidationGroupBehavior;

        #endregion

        public UserProfilePage()
        {
            SetupUI();
        }

        #region eventSubscriptions?

        protected override void OnBindingContextChanged()
        {           
            base.OnBindingContextChanged();

            // Positions first pass through ThrottleFirst with a 500 ms window on
            // Scheduler.Default. A position other than 0, 1 or 2 matches no case and leaves the
            // bars as they were.
            if (BindingContext is UserProfilePageModel pageModel)
            {
                pageModel.GetCarouselPositionSubject()
                    .ThrottleFirst(TimeSpan.FromMilliseconds(500), Scheduler.Default)
                    .Subscribe((carouselPosition) =>
                    {
                        switch (carouselPosition)
                        {
                            // Position 0 is the profile view: the header shows the title alone,
                            // and the close button is the only action.
                            case 0:
                                _headerLabel.Text = AppLocalizations.user_profile_page_title;
                                HeaderBar.Children = new System.Collections.Generic.List<View>
                                {
                                    _headerLabel
                                };

                                ButtonsBar.Children = new System.Collections.Generic.List<View>
                                {
                                    ClosePageButton
                                };
                                break;
                            case 1:
                                // Position 1 is the password view. The page title moves into the
                                // smaller subheader, and both labels are stacked vertically in the
                                // header bar.
                                _headerLabel.Text = AppLocalizations.edit_password_title;
                                _subheaderLabel.Text = AppLocalizations.user_profile_page_title;
                                HeaderBar.Children = new System.Collections.Generic.List<View>
                                {
                                    new StackLayout
                                    {
                                        Orientation = StackOrientation.Vertical,
                                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                                        VerticalOptions = LayoutOptions.Center,
                                        Spacing = 0,
                                        Children =
                                        {
                                            _headerLabel,
                                            _subheaderLabel
                                        }
                                    }
                                };

                                ButtonsBar.Children = new System.Collections.Generic.List<View>
                                {
                                    PrevPageButton,
                                    DonePageButton
                                };

                                // The binding has no explicit source, so it reads
                                // DonePageButtonIsEnabled from the button's binding context.
                                // Setting that property to true right afterwards means Done is
                                // enabled when this view is reached.
                                DonePageButton.SetBinding(IsEnabledProperty, new Binding("DonePageButtonIsEnabled"));
                                pageModel.DonePageButtonIsEnabled = true;
                                break;
                            case 2:
                                _headerLabel.Text = AppLocalizations.edit_user_data_title;
                                _subheaderLabel.Text = AppLocalizations.user_profile_page_title;
                                HeaderBar.Children = new System.Collections.Generic.List<View>
                                {
                                    new StackLayout
                                    {
                                        Orientation = StackOrientation.Vertical,
                                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                                        VerticalOptions = LayoutOptions.Center,
                                        Spacing = 0,
                                        Children =
                                        {
                                            _headerLabel,
                                            _subheaderLabel
                                        }
                                    }
                                };

                                ButtonsBar.Children = new System.Collections.Generic.List<View>
                                {
                                    PrevPageButton,
                                    DonePageButton
                                };

                                // Position 2 is the data editor. Calling SetBinding again on
                                // IsEnabled replaces the position-1 binding, and sourcing it from
                                // the shared validation group makes Done follow the form's
                                // IsValid.
                                DonePageButton.SetBinding(IsEnabledProperty, new Binding(nameof(ValidationGroupBehavior.IsValid), BindingMode.Default, null, null, null, _userDataValidationGroupBehavior));
                                break;
                        }
                    });
            }
        }


        #endregion

        #region UI Setup

        private void SetupUI()
        {
            _userDataValidationGroupBehavior = new ValidationGroupBehavior();

            // Both labels are limited to one line with tail truncation, so long titles are cut at
            // the end. They are reused across positions rather than recreated.
            _headerLabel = new Label
            {
                Style = UIConstants.Regular18TextStyle,
                TextColor = UIConstants.DarkTealColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            _subheaderLabel = new Label
            {
                Style = UIConstants.Regular12TextStyle,
                TextColor = UIConstants.DarkTealColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            // Both bars are replaced with ActionBars in modal style; their children are set for
            // each carousel position in OnBindingContextChanged.
            HeaderBar = new ActionBar
            {
                IsModalStyle = true,
            };

            ButtonsBar = new ActionBar
            {
                IsModalStyle = true,
            };

            // Template order fixes the position numbers handled above: 0 is the profile, 1 the
            // password editor and 2 the data editor. The third lambda reads the validation group
            // field when the template is instantiated.
            ContentCarousel.ItemsSource = new List<DataTemplate>
            {
                new DataTemplate(() => { return new UserProfileView(); }),
                new DataTemplate(() => { return new EditPasswordView(); }),
                new DataTemplate(() => { return new EditUserProfileView(_userDataValidationGroupBehavior); }),
            };
        }

        #endregion
    }
}
