/*
 * Shows one installation's thermostats as a rounded list whose height is set to fit its rows
 * exactly, filtered live by SearchEntryText. When the bound Installation or the search text
 * changes, UpdateListVisibilityAndHeight works out the visible subset, stores it in
 * VisibleThermostats (which feeds both the list and every ThermostatCell), and sizes the list. A
 * "not found" panel with the total count sits in the same grid cell and is shown when a filter
 * matches nothing. Held disposables are released when a new installation is bound and when a
 * ThermostatPage sends the back message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using JalnoVel.CustomViews;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Xamarin.Forms;


namespace JalnoVel.Pages.Cells
{
    public class InstallationThermostatsListCell : ExtendedContentView
    {
        public static readonly BindableProperty ThermostatCellTapCommandProperty = BindableProperty.Create(nameof(ThermostatCellTapCommand), typeof(ICommand), typeof(ICommand), defaultBindingMode: BindingMode.OneWay);
        public static readonly BindableProperty TemperatureUnitMeasureProperty = BindableProperty.Create(nameof(TemperatureUnitMeasure), typeof(TemperatureUnitMeasure), typeof(TemperatureUnitMeasure), defaultValue: TemperatureUnitMeasure.Celsius, defaultBindingMode: BindingMode.OneWay);
        public static readonly BindableProperty SearchEntryTextProperty = BindableProperty.Create(nameof(SearchEntryText), typeof(string), typeof(string), defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// Each update assigns a freshly built list, so the value differs by reference and the
        /// change reaches the ListView and the cells.
        /// </summary>
        static readonly BindableProperty VisibleThermostatsProperty = BindableProperty.Create(nameof(VisibleThermostats), typeof(List<Thermostat>), typeof(List<Thermostat>), defaultBindingMode: BindingMode.OneWay);

        ExtendedListView _thermostatsListView;
        ExtendedContentView _thermostatListViewWrapper;
        Layout _thermostatNotFoundLayout;
        Label _totalThermostatsLabel;

        Installation Installation { get; set; }
        /// <summary>
        /// Disposed both on rebinding and on the back message; after disposal on rebinding it is
        /// replaced with a new empty list.
        /// </summary>
        List<IDisposable> CompositeDisposable = new List<IDisposable>();

        public ICommand ThermostatCellTapCommand
        {
            get => (ICommand)GetValue(ThermostatCellTapCommandProperty);
            set => SetValue(ThermostatCellTapCommandProperty, value);
        }

        public TemperatureUnitMeasure TemperatureUnitMeasure
        {
            get => (TemperatureUnitMeasure)GetValue(TemperatureUnitMeasureProperty);
            set => SetValue(TemperatureUnitMeasureProperty, value);
        }

        public string SearchEntryText
        {
            get => (string)GetValue(SearchEntryTextProperty);
            set => SetValue(SearchEntryTextProperty, value);
        }

        public List<Thermostat> VisibleThermostats
        {
            get => (List<Thermostat>)GetValue(VisibleThermostatsProperty);
            set => SetValue(VisibleThermostatsProperty, value);
        }

        public InstallationThermostatsListCell() : base()
        {
            SetupUi();

            // Subscribes with this view as subscriber. On the ThermostatPage back message, it
            // disposes held items and forgets the installation, so later filter updates leave the
            // list as it is.
            MessagingCenter.Subscribe<Pages.ThermostatPages.ThermostatPage>(this, UIConstants.InstallationsPageOnBack, (sender) =>
            {
                CompositeDisposable.ForEach(disposable => disposable.Dispose());
                Installation = null;
            });
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is Installation)
            {
                CompositeDisposable?.ForEach(disposable =>
                {
                    disposable.Dispose();
                });

                // Replaced after disposing, so items disposed here are not kept for the next
                // installation.
                CompositeDisposable = new List<IDisposable>();

                Installation = (Installation)BindingContext;
                // A provisional copy of every thermostat; the call below replaces it with the
                // filtered subset if a search is active.
                VisibleThermostats = Installation.Thermostats?.ToList();

                UpdateListVisibilityAndHeight();
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName != null)
            {
                if (propertyName.Equals(SearchEntryTextProperty.PropertyName))
                {
                    UpdateListVisibilityAndHeight();
                }
            }
        }

        void SetupUi()
        {
            // Every ThermostatCell is bound to this view's unit, tap command and visible list, so
            // changing any of them here updates all rows.
            DataTemplate template = new DataTemplate(() => new ThermostatCell());
            template.SetBinding(ThermostatCell.TemperatureUnitMeasureProperty, new Binding(nameof(TemperatureUnitMeasure), source: this));
            template.SetBinding(ThermostatCell.CellTapCommandProperty, new Binding(nameof(ThermostatCellTapCommand), source: this));
            template.SetBinding(ThermostatCell.AllListThermostatsProperty, new Binding(nameof(VisibleThermostats), source: this));

            // Row height matches DefaultItemListCellHeight, which is the factor
            // UpdateListVisibilityAndHeight uses to size the list.
            _thermostatsListView = new ExtendedListView(ListViewCachingStrategy.RetainElement)
            {
                ItemTemplate = template,
                HasUnevenRows = false,
                BackgroundColor = UIConstants.DarkTealColor.MultiplyAlpha(0.5),
                CornerRadius = UIConstants.DefaultCornerRadius,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.Start,
                RowHeight = UIConstants.DefaultItemListCellHeight,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never
            };
            _thermostatsListView.SetBinding(ListView.ItemsSourceProperty, new Binding(nameof(VisibleThermostats), source: this));
            // Clears the selection immediately so rows never stay highlighted; taps are handled by
            // the cell's own command.
            _thermostatsListView.ItemSelected += (sender, e) =>
            {
                if (sender is ListView listView)
                {
                    // Disable selection
                    listView.SelectedItem = null;
                }
            };

            _thermostatListViewWrapper = new ExtendedContentView
            {
                BackgroundColor = Color.Transparent,
                CornerRadius = UIConstants.DefaultCornerRadius,
                VerticalOptions = LayoutOptions.Start,
                Content = _thermostatsListView
            };

            _totalThermostatsLabel = new Label
            {
                Style = UIConstants.Regular14TextStyle,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(UIConstants.Padding16, UIConstants.Padding32)
            };
            // Bound to a property of the inherited binding context, and also overwritten directly
            // with the formatted total whenever an installation is present.
            _totalThermostatsLabel.SetBinding(Label.TextProperty, new Binding("TotalThermostatLabelText"));

            _thermostatNotFoundLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Children = {
                        new EmptyListView { Text =  AppLocalizations.home_page_thermostat_not_found_label },
                        _totalThermostatsLabel
                    }
            };

            // Must run after all four fields above are created, since it writes to each of them.
            // With no installation yet, it hides the list at height 0.
            UpdateListVisibilityAndHeight();
            // The list and the not-found panel share row 0 / column 0, so they overlap and are
            // toggled by visibility.
            var mainLayout = new Grid
            {
                Children = {
                    {_thermostatListViewWrapper, 0, 0 },
                    {_thermostatNotFoundLayout, 0, 0 },
                }
            };
            Content = mainLayout;
        }

        /// <summary>
        /// With no installation or thermostats, the count stays 0: the list is hidden at height 0
        /// and the not-found panel keeps its current visibility.
        /// </summary>
        void UpdateListVisibilityAndHeight()
        {
            int visibleElementCount = 0;

            if ((Installation != null) && (Installation.Thermostats != null))
            {
                if (isFilterActive())
                {
                    // Matching ignores case and skips unnamed thermostats. The search text is not
                    // trimmed, so " liv" only matches names containing a space followed by "liv".
                    var filteredList = Installation.Thermostats.Where(thermostat => thermostat.Name != null && thermostat.Name.ToLower().Contains(SearchEntryText.ToLower())).ToList();
                    visibleElementCount = filteredList.Count;

                    // Example: 5 thermostats and 2 matches give a visible list of 2 rows with the
                    // panel hidden; 0 matches hide the list and show the panel.
                    _thermostatNotFoundLayout.IsVisible = (filteredList.Count == 0);
                    VisibleThermostats = filteredList;
                }
                else
                {
                    _thermostatNotFoundLayout.IsVisible = false;
                    visibleElementCount = Installation.Thermostats.Count;
                    VisibleThermostats = Installation.Thermostats.ToList();
                }

                // Always shows the installation's total, not the filtered count.
                _totalThermostatsLabel.Text = string.Format(AppLocalizations.home_page_thermostat_count_label, Installation.Thermostats.Count);
            }

            _thermostatsListView.IsVisible = visibleElementCount > 0;
            // Sizes the list to exactly the number of visible rows times the fixed row height, so
            // it does not scroll internally; 3 rows give 3 × DefaultItemListCellHeight.
            int newHeight = (visibleElementCount * UIConstants.DefaultItemListCellHeight);
            _thermostatsListView.HeightRequest = newHeight;
            _thermostatListViewWrapper.HeightRequest = newHeight;
        }

        /// <summary>
        /// Whitespace-only search text counts as no filter.
        /// </summary>
        bool isFilterActive()
        {
            return (!string.IsNullOrWhiteSpace(SearchEntryText));
        }

    }
}
