/*
 * Builds a form for editing a thermostat's name. It stacks a centred caption above a validated
 * text entry and an italic hint label in a two-row grid, which becomes the view's Content. The
 * entry is created through the inherited CreateValidableEntry helper with the ThermostatName key.
 */
using JalnoVel.CustomViews;
using JalnoVel.Helpers.BindingConverters;
using Xamarin.Forms;
using static JalnoVel.Resources.AppLocalizations;

namespace JalnoVel.Pages.ThermostatAdvancedSettingsPages
{
    public class EditThermostatNameView : CommonBaseView
    {
        public EditThermostatNameView()
        {
            // SetupUI runs in the constructor, so the whole layout exists before the view is shown
            // or given a binding context.
            SetupUI();
        }

        private void SetupUI()
        {
            // VerticalOptions.End keeps the caption at the bottom of its short top row, right
            // above the entry in the row below.
            var thermostatNameLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Text = thermostat_advanced_settings_page_thermoregulation_edit_thermostat_name_label,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // The behaviour returned by GetNotEmptyBehaviour is the only behaviour in the list
            // given to the entry. The remaining arguments are passed to CreateValidableEntry as
            // they stand.
            var pinCodeEntry = CreateValidableEntry(@"ThermostatName", "", Keyboard.Text,
                new System.Collections.Generic.List<Behavior>() { GetNotEmptyBehaviour() }, true, false, 30);
            // The horizontal margin narrows only the entry; the hint label under it keeps the full
            // width of the stack.
            pinCodeEntry.Margin = new Thickness(UIConstants.Padding32, 0);
            var maxLengthLabel = new Label
            {
                Style = UIConstants.Italic12TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Text = thermostat_name_max_length,
                HorizontalTextAlignment = TextAlignment.Center
            };
            var stackLayout = new StackLayout
            {
                Spacing = UIConstants.Padding8,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Children = { pinCodeEntry, maxLengthLabel }
            };
            // The star heights split whatever height is left after RowSpacing in a 12 to 88 ratio.
            // For example, if 500 units remain, the caption row gets 60 and the entry stack gets
            // 440.
            var content = new Grid()
            {
                RowSpacing = UIConstants.Padding8,
                Padding = new Thickness(UIConstants.Padding5, 0),
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{Height = new GridLength(0.12, GridUnitType.Star)},
                    new RowDefinition{Height = new GridLength(0.88, GridUnitType.Star)}
                },
            };
            content.Children.Add(thermostatNameLabel, 0, 0);
            content.Children.Add(stackLayout, 0, 1);
            Content = content;
        }
    }
}
