/*
 * Builds the scrollable edit form for personal, residence and job data that the profile page shows
 * as one of its carousel items. Text entries come from CreateValidableEntry, with binding paths
 * taken from the page-model interfaces. The name, surname, email and phone entries get behaviours
 * created against the ValidationGroupBehavior passed into the constructor, which the owning page
 * also holds. The four picker fields are created in SetupUI but bound only in
 * OnBindingContextChanged, once a UserProfilePageModel is available, so SetupUI must run first
 * from the constructor.
 */
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Windows.Input;
using JalnoVel.CustomViews;
using JalnoVel.CustomViews.Pickers;
using JalnoVel.Helpers;
using JalnoVel.Helpers.BindingConverters;
using JalnoVel.Libraries.FormValidation;
using JalnoVel.Libraries.Renderers;
using JalnoVel.PageModels.UserProfilePageModels;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.Pages.UserProfilePages
{
    public class EditUserProfileView : CommonBaseView
    {
        #region ui elements

        /// <summary>
        /// Kept as fields because their Text and Command bindings are attached later, in
        /// OnBindingContextChanged, not where the fields are built.
        /// </summary>
        private PickerField _countrySelector;
        private PickerField _provinceSelector;
        private PickerField _jobSelector;
        private PickerField _jobSpecializationSelector;
        private ModelPicker _jobSpecializationPicker;

        #endregion

        #region maingrid

        /// <summary>
        /// Shared with the owning page; the entries' validation behaviours are created with this
        /// instance, so its state reflects the entries registered with it.
        /// </summary>
        private readonly ValidationGroupBehavior _userDataValidationGroup;

        #endregion

        public EditUserProfileView(ValidationGroupBehavior userDataValidationGroup)
        {
            _userDataValidationGroup = userDataValidationGroup;

            SetupUI();
        }


        #region event subscriptions

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Bindings are attached only when the new context is a UserProfilePageModel; any other
            // context leaves earlier bindings in place. Each binding names viewModel as its
            // explicit source, so it keeps pointing at that model rather than following the
            // pickers' own BindingContext.
            if (BindingContext is UserProfilePageModel viewModel)
            {
                // TwoWay on a nested path such as SelectedCountry.Text shows the selected item's
                // text and writes changes back into that item. The Command binding supplies the
                // command that the field runs.
                _countrySelector.SetBinding(PickerField.TextProperty, new Binding("SelectedCountry.Text", BindingMode.TwoWay, null, null, null, viewModel));
                _countrySelector.SetBinding(ExtendedContentView.CommandProperty, new Binding("CountrySelectorCommand", BindingMode.Default, null, null, null, viewModel));
                _provinceSelector.SetBinding(PickerField.TextProperty, new Binding("SelectedProvince.Text", BindingMode.TwoWay, null, null, null, viewModel));
                _provinceSelector.SetBinding(ExtendedContentView.CommandProperty, new Binding("ProvinceSelectorCommand", BindingMode.Default, null, null, null, viewModel));

                // The job fields bind the Name property of the selected object, where country and
                // province bind Text.
                _jobSelector.SetBinding(PickerField.TextProperty, new Binding("SelectedJob.Name", BindingMode.TwoWay, null, null, null, viewModel));
                _jobSelector.SetBinding(ExtendedContentView.CommandProperty, new Binding("JobSelectorCommand", BindingMode.Default, null, null, null, viewModel));
                _jobSpecializationSelector.SetBinding(PickerField.TextProperty, new Binding("SelectedJobSpecialization.Name", BindingMode.TwoWay, null, null, null, viewModel));
                _jobSpecializationSelector.SetBinding(ExtendedContentView.CommandProperty, new Binding("JobSpecializationSelectorCommand", BindingMode.Default, null, null, null, viewModel));
            }
        }

        #endregion

        #region UI Setup

        /// <summary>
        /// Setups the user interface.
        /// </summary>
        private void SetupUI()
        {
            #region personal data

            var headerLabel1 = new Label
            {
                Style = UIConstants.Regular12TextStyle,
                Text = AppLocalizations.user_profile_page_personal_data_title,
                Margin = new Thickness(UIConstants.Padding8, 0)
            };

            // nameof turns the interface property into the binding path string, here "Name", so
            // renaming the property keeps the path in step. Name and surname each get a not-empty
            // behaviour tied to the shared validation group.
            var nameEntry = CreateValidableEntry(
                nameof(IPersonalPageDataModel.Name),
                AppLocalizations.user_profile_page_name,
                null,
                new List<Behavior> { GetNotEmptyBehaviour(_userDataValidationGroup) },
                true,
                false);
            
            var surnameEntry = CreateValidableEntry(
                nameof(IPersonalPageDataModel.Surname),
                AppLocalizations.user_profile_page_surname,
                null,
                new List<Behavior> { GetNotEmptyBehaviour(_userDataValidationGroup) },
                true,
                false);

            // Email and phone use their own format behaviours plus matching keyboards; the phone
            // entry also passes 20 as an extra argument.
            var emailEntry = CreateValidableEntry(
                nameof(IPersonalPageDataModel.Email),
                AppLocalizations.user_profile_page_email,
                Keyboard.Email,
                new List<Behavior> { GetEmailBehaviour(_userDataValidationGroup) },
                true,
                false);

            var phoneNumberEntry = CreateValidableEntry(
                nameof(IPersonalPageDataModel.PhoneNumber),
                AppLocalizations.user_profile_page_phone_number,
                Keyboard.Numeric,
                new List<Behavior> { GetPhoneNumberBehaviour(_userDataValidationGroup) },
                true,
                false,
                20);
            #endregion

            #region birthDate+GenderSelection
            
            // MaximumDate is taken from DateTime.Today when the view is built, so a date after
            // that day can't be picked. The shown date comes from BirthDatePickerDate on the
            // inherited context.
            var birthDatePicker = new ExtendedDatePicker
            {
                Style = UIConstants.SemiBold16DarkTealTextStyle,
                BackgroundColor = Color.White,
                CornerRadius = UIConstants.DefaultCornerRadius,
                HeightRequest = UIConstants.DefaultEntryHeight,
                Format = UIConstants.DefaultDateFormatString,
                Placeholder = AppLocalizations.user_profile_page_birth_date,
                PlaceholderFontSize = UIConstants.FontSize14,
                PlaceholderFontFamily = UIConstants.FontRegular,
                MaximumDate = System.DateTime.Today
            };

            birthDatePicker.SetBinding(DatePicker.DateProperty, new Binding("BirthDatePickerDate"));

            var genderSelectionControl = new SegmentedControl
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = new List<string>
                {
                    AppLocalizations.gender_male,
                    AppLocalizations.gender_female
                }
            };

            // Segment order matters: index 0 is the male label and index 1 the female one. The
            // TwoWay binding passes that index through IntEnumConverter to and from
            // GenderSelected.
            genderSelectionControl.SetBinding(SegmentedControl.SelectedIndexSegmentProperty, new Binding("GenderSelected", BindingMode.TwoWay, new IntEnumConverter()));

            // Two star columns split the row equally after the column spacing: with a row width W
            // and spacing s, each control gets (W − s) / 2.
            var birthDateAndGenderStackLayout = new Grid
            {
                ColumnSpacing = (double)UIConstants.Padding8,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                },
                Children =
                {
                    { birthDatePicker, 0, 0 },
                    { genderSelectionControl, 1, 0 }
                }
            };
            #endregion

            #region residence data

            // Assigned both to a local used in the layout and to the field used by
            // OnBindingContextChanged; the other three picker fields follow the same pattern.
            var countrySelector = _countrySelector = new PickerField
            {
                Placeholder = AppLocalizations.user_profile_page_country
            };

            // Address, zip code and city pass null for behaviours, so none of them registers a
            // behaviour with the validation group here.
            var addressEntry = CreateValidableEntry(
                nameof(IResidencePageModel.Address),
                AppLocalizations.user_profile_page_address,
                null,
                null,
                true,
                false);
            
            var zipCodeEntry = CreateValidableEntry(
                nameof(IResidencePageModel.ZipCode),
                AppLocalizations.user_profile_page_address_zip,
                Keyboard.Numeric,
                null,
                true,
                false) ;
            // FillAndExpand is set on the returned view so that the zip field stretches the same
            // way as the province picker below.
            zipCodeEntry.HorizontalOptions = LayoutOptions.FillAndExpand;

            var provinceSelector = _provinceSelector = new PickerField
            {
                Placeholder = AppLocalizations.user_profile_page_address_province,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var cityEntry = CreateValidableEntry(
                nameof(IResidencePageModel.City),
                AppLocalizations.user_profile_page_address_city,
                null,
                null,
                true,
                false);
            #endregion

            #region jobs 

            var headerLabel2 = new Label
            {
                Style = UIConstants.Regular12TextStyle,
                Text = AppLocalizations.user_profile_page_job,
                Margin = new Thickness(UIConstants.Padding8, 0)
            };

            var jobSelector = _jobSelector = new PickerField
            {
                Placeholder = AppLocalizations.user_profile_page_job
            };

            var jobSpecializationSelector = _jobSpecializationSelector = new PickerField
            {
                Placeholder = AppLocalizations.user_profile_page_job_specialization
            };

            #endregion

            #region main structure

            // Children order is display order: zip code and province follow city here, even though
            // they are created before it.
            var personalAndResidenceData = new StackLayout
            {
                Spacing = (double)UIConstants.Padding8,
                Children =
                {   
                    headerLabel1,                  
                    nameEntry,
                    surnameEntry,
                    emailEntry,
                    phoneNumberEntry,
                    birthDateAndGenderStackLayout,

                    countrySelector,
                    addressEntry,
                    cityEntry,
                    zipCodeEntry,
                    provinceSelector                   
                }
            };

            var jobData = new StackLayout
            {
                Spacing = (double)UIConstants.Padding8,
                Children =
                {
                    headerLabel2,
                    jobSelector,
                    jobSpecializationSelector
                }
            };

            // The outer stack separates the personal and residence group from the job group by
            // Padding16 and gives the whole form a Padding32 margin.
            var mainStackLayout = new StackLayout
            {
                Margin = new Thickness(UIConstants.Padding32, UIConstants.Padding32),
                Spacing = (double)UIConstants.Padding16,
                Children =
                {
                    personalAndResidenceData,
                    jobData
                }
            };

            // The whole form sits in a ScrollView with the vertical scroll bar hidden, so the long
            // field list can scroll on small screens.
            Content = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = mainStackLayout
            };

            #endregion
        }
        #endregion
    }
}
