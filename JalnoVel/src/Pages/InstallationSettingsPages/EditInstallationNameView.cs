/*
 * Lays out a single-field form for renaming an installation: a centered caption above a text entry
 * bound to InstallationName, with a not-empty behavior and a maxLenght of 30.
 */
using System.Collections.Generic;
using JalnoVel.CustomViews;
using Evdelia.Renderers;
using Xamarin.Forms;
using JalnoVel.Resources;

namespace JalnoVel.Pages.InstallationSettingsPages
{
    public class EditInstallationNameView : CommonBaseView
    {
        public EditInstallationNameView()
        {
            SetupUI();
        }

        private void SetupUI()
        {
            // End alignment places the caption at the bottom of its row, directly above the entry.
            Label titleTxt = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Text = AppLocalizations.installation_settings_page_settings_edit_name_label,
                HorizontalTextAlignment = TextAlignment.Center
            };
            var nameEntry = CreateValidableEntry("InstallationName", "", Keyboard.Text, new List<Behavior>() { GetNotEmptyBehaviour() },
                                                  maxLenght: 30);
            nameEntry.Margin = new Thickness(UIConstants.Padding32, 0);
            // The star rows share the height left after row spacing in a 0.12 to 0.88 ratio: if
            // 392 units remain, the caption row gets about 47 and the entry row about 345.
            var mainG = new Grid
            {
                RowSpacing = UIConstants.Padding8,
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(0.12, GridUnitType.Star)},
                    new RowDefinition { Height = new GridLength(0.88, GridUnitType.Star)},
                },
                Padding = new Thickness(UIConstants.Padding5, 0)

            };
            mainG.Children.Add(titleTxt, 0, 0);
            mainG.Children.Add(nameEntry, 0, 1);
            Content = mainG;
        }
    }
}
