/*
 * A thermostat row for discovery and user lists. The Default style shows the name and the MAC
 * address, JustName only the name, and AlreadyAssociated the name and MAC address dimmed. A tap
 * passes the thermostat to CellTapCommand. When IsSelectable, a check mark shows whether the
 * thermostat is selected: it is read from UserInstallationSelectedThermostats (matched by MAC
 * address) when that list is bound, and otherwise flips with each tap.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using JalnoVel.Models;
using Xamarin.Forms;

namespace JalnoVel.Pages.Cells
{
    /// <summary>
    /// A reusable list cell. Every visual is recomputed by UpdateUI from a few fields, so style,
    /// selectability, binding context and the bound list can be set in any order.
    /// </summary>
    public class SearchThermostatCell : ViewCell
    {
        /// <summary>
        /// UpdateUI reads this value. JustName hides the MAC label, AlreadyAssociated draws the
        /// content at half opacity, and Default shows both labels at full opacity.
        /// </summary>
        public enum Style
        {
            Default,
            JustName,
            AlreadyAssociated
        }

        public static readonly BindableProperty CellTapCommandProperty =
            BindableProperty.Create(nameof(CellTapCommand), typeof(ICommand), typeof(SearchThermostatCell), null);

        /// <summary>
        /// Membership in this list is tested by MAC address, not by reference. A different
        /// Thermostat instance with the same MAC therefore counts as selected.
        /// </summary>
        public static readonly BindableProperty UserInstallationSelectedThermostatsProperty =
            BindableProperty.Create(nameof(UserInstallationSelectedThermostats), typeof(IEnumerable<Thermostat>), typeof(SearchThermostatCell), null);

        public ICommand CellTapCommand
        {
            get => (ICommand)GetValue(CellTapCommandProperty);
            set => SetValue(CellTapCommandProperty, value);
        }

        public IEnumerable<Thermostat> UserInstallationSelectedThermostats
        {
            get => (IEnumerable<Thermostat>)GetValue(UserInstallationSelectedThermostatsProperty);
            set => SetValue(UserInstallationSelectedThermostatsProperty, value);
        }

        private Style _thermostatStyle = Style.Default;
        /// <summary>
        /// A plain CLR property, not bindable. It must be set in code, and each set repaints
        /// immediately.
        /// </summary>
        public Style ThermostatStyle
        {
            get => _thermostatStyle;
            set
            {
                _thermostatStyle = value;
                UpdateUI();
            }
        }

        private bool _isSelectable;
        /// <summary>
        /// While false, the check mark stays hidden whatever _isSelected holds.
        /// </summary>
        public bool IsSelectable
        {
            get => _isSelectable;
            set
            {
                _isSelectable = value;
                UpdateUI();
            }
        }

        private Thermostat _thermostat;
        /// <summary>
        /// Holds the cell's own idea of selection. It is recomputed from the bound list when the
        /// context or the list changes, and flipped locally on taps when no list is bound.
        /// </summary>
        private bool _isSelected;
        private Label _nameLabel;
        private Label _macAddressLabel;
        private Image _selectedImage;
        private StackLayout _content;

        public SearchThermostatCell()
        {
            SetupUI();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Cells are reused, so a new context means a new thermostat. Selection is read from
            // the list again. With no list bound it resets to false rather than carrying over the
            // previous row's state.
            _thermostat = BindingContext as Thermostat;
            _isSelected = IsInSelectedList();
            UpdateUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Fires only when the property is assigned a new list. Adding to or removing from the
            // same list raises nothing here, which is why the tap handler re-reads the list
            // itself.
            if (propertyName == UserInstallationSelectedThermostatsProperty.PropertyName)
            {
                _isSelected = IsInSelectedList();
                UpdateUI();
            }
        }

        private void SetupUI()
        {
            _nameLabel = new Label
            {
                Style = UIConstants.SemiBold16TextStyle,
                VerticalOptions = LayoutOptions.Center
            };

            _macAddressLabel = new Label
            {
                Style = UIConstants.Regular12TextStyle,
                VerticalOptions = LayoutOptions.Center
            };

            _selectedImage = new Image
            {
                Source = "done",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };

            _content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(UIConstants.Padding16, 0),
                Children =
                {
                    new StackLayout
                    {
                        Spacing = 0,
                        VerticalOptions = LayoutOptions.Center,
                        Children = { _nameLabel, _macAddressLabel }
                    },
                    _selectedImage
                }
            };

            // The fixed height is split between the star row, which takes everything but one unit,
            // and the one-unit separator row.
            var wrapper = new Grid
            {
                RowSpacing = 0,
                HeightRequest = UIConstants.DefaultItemListCellHeight,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = 1 }
                },
                Children =
                {
                    { _content, 0, 0 },
                    { new BoxView { BackgroundColor = Color.White.MultiplyAlpha(0.4d) }, 0, 1 }
                }
            };

            wrapper.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // The parameter is _thermostat, which is null when the context is not a
                    // Thermostat. When the command is missing or refuses, the selection state is
                    // left untouched.
                    if (CellTapCommand == null || !CellTapCommand.CanExecute(_thermostat)) return;

                    CellTapCommand.Execute(_thermostat);

                    // The command changes the bound list in place, so the list is read again.
                    _isSelected = UserInstallationSelectedThermostats != null ? IsInSelectedList() : !_isSelected;
                    UpdateUI();
                })
            });

            View = wrapper;
            // This is the first UpdateUI call that finds the views created. Earlier calls return
            // at the guard.
            UpdateUI();
        }

        /// <summary>
        /// For example, if the list holds a thermostat with the same MAC as _thermostat, the result
        /// is true. With a null list or a null thermostat it is false, without enumerating
        /// anything.
        /// </summary>
        private bool IsInSelectedList()
        {
            return _thermostat != null && UserInstallationSelectedThermostats != null &&
                   UserInstallationSelectedThermostats.Any(item => item.MacAddress == _thermostat.MacAddress);
        }

        private void UpdateUI()
        {
            // Returns until SetupUI has created the labels.
            if (_nameLabel == null) return;

            _nameLabel.Text = _thermostat?.Name;
            _macAddressLabel.Text = _thermostat?.MacAddress;
            _macAddressLabel.IsVisible = ThermostatStyle != Style.JustName;
            // For example, the AlreadyAssociated style gives 0.5; the other two styles give 1.
            _content.Opacity = ThermostatStyle == Style.AlreadyAssociated ? 0.5 : 1;
            _selectedImage.IsVisible = IsSelectable && _isSelected;
        }
    }
}
