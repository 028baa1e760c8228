/*
 * Builds the step of discovery where the user names a thermostat: a centered prompt label in a
 * short top row and, below it, a validated text entry with a hint label under it. The entry comes
 * from the CommonBaseView helper CreateValidableEntry, so its validation is set up through that
 * helper's arguments rather than in this class.
 */
using JalnoVel.CustomViews;
using JalnoVel.Resources;
using Xamarin.Forms;

namespace JalnoVel.Pages.DiscoveryPages
{
    public class ThermostatNameView : CommonBaseView
    {
        public ThermostatNameView()
        {
            SetupUI();
        }

        void SetupUI()
        {
            var configurationNewThermostatsLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Text = AppLocalizations.discovery_page_add_thermostat_entry_label,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // The only behaviour passed is the non-empty check, and the cap of 30 characters goes
            // to the helper. The hint label below shows a localized max-length text that is not
            // derived from the 30 here.
            var thermostatNameEntry = CreateValidableEntry(
                "ThermostatName",
                "",
                Keyboard.Text,
                new System.Collections.Generic.List<Behavior> { GetNotEmptyBehaviour() },
                maxLenght: 30
            );

            // The margin is set after the helper returns the entry, insetting it by Padding32 on
            // both sides.
            thermostatNameEntry.Margin = new Thickness(UIConstants.Padding32, 0);

            var maxLengthLabel = new Label
            {
                Style = UIConstants.Italic12TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Text = AppLocalizations.thermostat_name_max_length,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // Stacks the entry over its hint label with Padding8 between them.
            var hStackLayout = new StackLayout
            {
                Spacing = UIConstants.Padding8,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
				Children = { thermostatNameEntry, maxLengthLabel }
            };

            // The prompt row gets 12 of the 100 star parts and the entry stack 88; with 500 units
            // left after RowSpacing, that is 60 and 440.
            var mainGrid = new Grid
            {
                RowSpacing = UIConstants.Padding8,
                Padding = new Thickness(UIConstants.Padding5, 0),
                RowDefinitions = { 
                    new RowDefinition{ Height = new GridLength(0.12, GridUnitType.Star)} , 
                    new RowDefinition{ Height = new GridLength(0.88, GridUnitType.Star)}
                },
                Children ={
                    { configurationNewThermostatsLabel, 0, 0 },
                    { hStackLayout, 0, 1 }
                }
            };

            Content = mainGrid;
        }
    }
}
