/*
 * Builds, in code, the step of discovery where the user picks an installation: a centered prompt
 * label above a scrollable block with a "new installation" button and a rounded list of
 * installations. The label text, list items, list height and button command all bind by name to a
 * DiscoveryPageModel expected as BindingContext. SetupUI runs in the constructor and creates the
 * cell template. OnBindingContextChanged then adds the page-model command bindings to that
 * template, so the template has to exist before any binding context is set.
 */
using System;
using JalnoVel.CustomViews;
using JalnoVel.PageModels.DiscoveryPageModels;
using JalnoVel.Pages.Cells;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Xamarin.Forms;

namespace JalnoVel.Pages.DiscoveryPages
{
    public class InstallationSelectionView : ContentView
    {
        /// <summary>
        /// Kept as a field so OnBindingContextChanged can attach page-model bindings to the same
        /// template the list uses.
        /// </summary>
        DataTemplate _installationCellTemplate;

        public InstallationSelectionView()
        {
            SetupUI();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Only a DiscoveryPageModel context adds the cell bindings; any other context, or
            // null, leaves the template as it was.
            if (BindingContext is DiscoveryPageModel viewModel)
            {
                // Each cell's own BindingContext is its list item, so the tap command and the
                // action visibility are bound with the page model given explicitly as Source
                // rather than resolved from the cell's context.
                _installationCellTemplate.SetBinding(InstallationCell.CellTapCommandProperty, new Binding(nameof(viewModel.SelectedInstallationCommand), BindingMode.Default, null, null, null, viewModel));
                _installationCellTemplate.SetBinding(InstallationCell.ActionCommandIsVisibleProperty, new Binding(nameof(viewModel.InstallationCellActionCommandIsVisible), BindingMode.Default, null, null, null, viewModel));
            }
        }

        void SetupUI()
        {
            var selectInstallationLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding16, 0)
            };
            // Bound to FormattedText rather than Text, so the page model supplies a
            // FormattedString that can mix differently styled spans.
            selectInstallationLabel.SetBinding(Label.FormattedTextProperty, nameof(DiscoveryPageModel.SelectInstallationLabelText));

            var newInstallationButton = new ButtonView
            {
                Text = AppLocalizations.discovery_page_installation_selection_new_installation,
                Margin = new Thickness(0, 0, 0, UIConstants.Padding5),
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor
            };
            newInstallationButton.SetBinding(ButtonView.ButtonTapCommandProperty, nameof(DiscoveryPageModel.AddInstallationCommand));

            _installationCellTemplate = new DataTemplate(typeof(InstallationCell));

            // ScrollingEnabled is true only on Android; the list's height comes from
            // InstallationsListHeight, and the whole block sits inside the outer ScrollView.
            var installationsListView = new ExtendedListView(ListViewCachingStrategy.RecycleElement)
            {
                ItemTemplate = _installationCellTemplate,
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent,
                CornerRadius = UIConstants.DefaultCornerRadius,
                SeparatorVisibility = SeparatorVisibility.None,
                ScrollingEnabled = Device.RuntimePlatform.Equals(Device.Android)
            };
            installationsListView.SetBinding(ListView.ItemsSourceProperty, nameof(DiscoveryPageModel.Installations));
            installationsListView.SetBinding(VisualElement.HeightRequestProperty, nameof(DiscoveryPageModel.InstallationsListHeight));
			// Clearing the selection at once removes the highlight and lets the same row be chosen
			// again later; taps are handled by the cell command bound in OnBindingContextChanged.
			// The handler also runs for this null assignment, which just sets null again.
			installationsListView.ItemSelected += (sender, e) =>
			{
				((ListView)sender).SelectedItem = null;
			};

            // The list is wrapped so the container draws the background color and rounded corners
            // around it.
            var contenImstallationsListView = new ExtendedContentView()
            {
                BackgroundColor = UIConstants.ModalListViewItemBackgroundColor,
                CornerRadius = UIConstants.DefaultCornerRadius,
                VerticalOptions = LayoutOptions.Start,
                Content = installationsListView
            };

            var vStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                Children =
                {
                    newInstallationButton,
                    contenImstallationsListView
                }
            };

            var scrollContentView = new ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                VerticalOptions = LayoutOptions.Start,
                Content = vStackLayout
            };

            // The star rows split the height left after RowSpacing 12 to 88; for a grid 508 high,
            // 500 remain, so the label row gets 60 and the scroll row 440.
            var mainGrid = new Grid
            {
                RowSpacing = UIConstants.Padding8,
                Padding = new Thickness(UIConstants.Padding5, 0),
                RowDefinitions = {
                    new RowDefinition{ Height = new GridLength(0.12, GridUnitType.Star)} ,
                    new RowDefinition{ Height = new GridLength(0.88, GridUnitType.Star)}
                },
                Children ={
                    {selectInstallationLabel, 0, 0 },
                    {scrollContentView, 0, 1 }
                }
            };

            Content = mainGrid;
        }
    }
}
