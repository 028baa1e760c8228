/*
 * Builds the general settings screen on top of the shared page frame: a title header, a close
 * button in the bottom bar, and four labelled pickers plus a version label in the content area.
 * Each picker is bound two-way to a view-model property and to a matching command whose name adds
 * Command to that property name. The frame's own constructor runs first, so the HeaderBar,
 * ButtonsBar and ContentLayout setters used here always have their containers ready.
 */
using System.Collections.Generic;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Xamarin.Forms;
using static JalnoVel.Pages.CommonBaseView;
using Rg.Plugins.Popup.Services;
using JalnoVel.Libraries.Renderers;
using Xamarin.Forms.Xaml;

using JalnoVel.CustomViews;
using JalnoVel.Models.Enum;

namespace JalnoVel.Pages
{
    public class GeneralSettingsPage : CommonBasePage
    {

        public GeneralSettingsPage()
        {
            this.SetupUI();
        }

        /// <summary>
        /// This is a separate private method from the base class SetupUI, not an override. Both
        /// run, the base one first.
        /// </summary>
        private void SetupUI()
        {
            //Header Bar
            this.HeaderBar = new ActionBar
            {
                IsModalStyle = true,
                Children = new List<View>
                {
                    new Label{
                        Style = UIConstants.Regular18TextStyle,
                        TextColor = UIConstants.DarkTealColor,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Text = AppLocalizations.general_settings_page_title,
                    }
                }
            };


             //Close Button
            var closePageButton = new ExtendedContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new TintedImage
                {
                    Source = "cancel",
                    TintColor = UIConstants.DarkTealColor,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = 20,
                    InputTransparent = true
                }
            };
            

            // Taps pass through the input-transparent image to this view, which fires
            // ClosePageButtonCommand from the binding context.
            closePageButton.SetBinding(ExtendedContentView.CommandProperty, new Binding("ClosePageButtonCommand"));
       
            this.ButtonsBar = new ActionBar
            {
                IsModalStyle = true,
                Children = new List<View>
                {
                    closePageButton,
                }
            };

            //Create groups of components.

            var languageStackLayout = this.CreatePickerField<Language>(AppLocalizations.general_settings_page_language, "LanguageSelectedItem");
            // Each call returns a header label above an enum picker. The second argument is both
            // the selected-item path and the stem of the command path, so UnitMeasureSelectedItem
            // also binds UnitMeasureSelectedItemCommand.
            var uomStackLayout = this.CreatePickerField<TemperatureUnitMeasure>(AppLocalizations.general_settings_page_uom, "UnitMeasureSelectedItem");
            // The taptic row binds to TapticFeedbackEnabled and TapticFeedbackEnabledCommand, not
            // to a SelectedItem name.
            var tapicFeedbackStackLayout = this.CreatePickerField<TapticFeedbackStatus>(AppLocalizations.general_settings_page_taptic_feedback, "TapticFeedbackEnabled");
            var pushNotificationStackLayout = this.CreatePickerField<PushNotificationStatus>(AppLocalizations.general_settings_page_push_notifications, "PushNotificationStatusSelectedItem");
            
            // EndAndExpand lets the version label take the spare height and sit at the bottom of
            // the stack.
            var appVersionLabel = new Label
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Style = UIConstants.Regular12TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };

            appVersionLabel.SetBinding(Label.TextProperty, new Binding("AppVersion"));

            var content = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Margin = UIConstants.Padding32,
                Spacing = UIConstants.Padding32,
                Children =
                {
                    languageStackLayout,
                    uomStackLayout,
                    tapicFeedbackStackLayout,
                    pushNotificationStackLayout,
                    appVersionLabel
                }
            };

            // Hands the stack to the frame, which places it in the clipped middle row.
            this.ContentLayout = content;
        }

        /* Metodo here, do not belongs on Base class , just for this view*/
        private View CreatePickerField<T>(string headerString, string bindingText) where T : struct
        {
            var headerLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                Text = headerString,
                Margin = new Thickness(UIConstants.Padding8, 0)
            };

            // T is limited to value types, which the enum types passed in by SetupUI satisfy.
            var picker = new PickerEnumField<T>();

            // The binding is two-way, so a choice made in the picker writes back to the view
            // model, and a change there updates the picker.
            picker.SetBinding(PickerEnumField<T>.SelectedItemProperty, new Binding(bindingText, BindingMode.TwoWay));
            picker.SetBinding(PickerEnumField<T>.SelectedItemCommandProperty, new Binding($"{bindingText}Command"));

            var content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = UIConstants.Padding8,
                Children =
                {
                    headerLabel,
                    picker
                }
            };

            return content;

        }


    }
}
