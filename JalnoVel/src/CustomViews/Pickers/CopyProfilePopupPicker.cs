/*
 * A popup for copying a season's weekly profile between thermostats. Two tabs pick the operation
 * (OperationType 0 copies from the chosen thermostat, 1 sends to it), one wheel picks an
 * installation out of InstallationsSource and another a thermostat of that installation other than
 * CurrentThermostat. Choosing an installation selects its first such thermostat. The caller's
 * ConfirmButtonCommand does the copy for ThermoregulationProfileSeason.
 */
using System.Collections.Generic;
using System.Linq;
using JalnoVel.Libraries;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using JalnoVel.Resources;
using Evdelia.Renderers;
using Xamarin.Forms;
using XamForms.PickerView;

namespace JalnoVel.CustomViews.Pickers
{
    /// <summary>
    /// State flows one way through three bindable properties. Setting SelectedInstallation rebuilds
    /// the thermostat list, and that in turn corrects SelectedThermostat and the wheel positions.
    /// </summary>
    public class CopyProfilePopupPicker : JalnoVel.Pages.Popups.Picker
    {
        /// <summary>
        /// The default 0 highlights the copy-from tab. Any value other than 0 highlights the
        /// send-to tab.
        /// </summary>
        public static readonly BindableProperty OperationTypeProperty =
            BindableProperty.Create(nameof(OperationType), typeof(int), typeof(CopyProfilePopupPicker), 0, BindingMode.TwoWay);

        public static readonly BindableProperty SelectedInstallationProperty =
            BindableProperty.Create(nameof(SelectedInstallation), typeof(Installation), typeof(CopyProfilePopupPicker), null, BindingMode.TwoWay);

        public static readonly BindableProperty SelectedThermostatProperty =
            BindableProperty.Create(nameof(SelectedThermostat), typeof(Thermostat), typeof(CopyProfilePopupPicker), null, BindingMode.TwoWay);

        public int OperationType
        {
            get => (int)GetValue(OperationTypeProperty);
            set => SetValue(OperationTypeProperty, value);
        }

        public Installation SelectedInstallation
        {
            get => (Installation)GetValue(SelectedInstallationProperty);
            set => SetValue(SelectedInstallationProperty, value);
        }

        public Thermostat SelectedThermostat
        {
            get => (Thermostat)GetValue(SelectedThermostatProperty);
            set => SetValue(SelectedThermostatProperty, value);
        }

        /// <summary>
        /// This is read only in UpdateInstallation. Setting it later changes the offered
        /// thermostats only at the next installation update.
        /// </summary>
        public Thermostat CurrentThermostat { get; set; }

        public ThermoregulationProfileSeason ThermoregulationProfileSeason { get; set; }

        private IEnumerable<Installation> _installationsSource;
        /// <summary>
        /// A null source becomes an empty list. The setter then refreshes the wheel and calls
        /// UpdateInstallation, so the current selection is found again in the new list.
        /// </summary>
        public IEnumerable<Installation> InstallationsSource
        {
            get => _installationsSource;
            set
            {
                _installationsSource = value;
                _installations = value?.ToList() ?? new List<Installation>();
                _installationsPicker.ItemsSource = _installations;
                UpdateInstallation();
            }
        }

        private List<Installation> _installations = new List<Installation>();
        private List<Thermostat> _thermostats = new List<Thermostat>();
        private ExtendedContentView _copyFromTab;
        private ExtendedContentView _sendToTab;
        private PickerView _installationsPicker;
        private PickerView _thermostatsPicker;
        /// <summary>
        /// This flag is true while the code itself changes a wheel's index or items. The
        /// SelectedIndexChanged handlers then ignore those changes instead of writing them back
        /// into the properties.
        /// </summary>
        private bool _doNotUpdate;

        public CopyProfilePopupPicker()
        {
            SetupUI();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == OperationTypeProperty.PropertyName)
            {
                UpdateTabs();
            }
            else if (propertyName == SelectedInstallationProperty.PropertyName)
            {
                UpdateInstallation();
            }
            else if (propertyName == SelectedThermostatProperty.PropertyName)
            {
                UpdateThermostat();
            }
        }

        private void SetupUI()
        {
            _copyFromTab = CreateTab(AppLocalizations.thermostat_settings_page_copy_profile_copy_from, 0);
            _sendToTab = CreateTab(AppLocalizations.thermostat_settings_page_copy_profile_send_to, 1);

            var tabs = new Grid { ColumnSpacing = UIConstants.Padding8, Padding = new Thickness(UIConstants.Padding16, 0) };
            tabs.Children.Add(_copyFromTab, 0, 0);
            tabs.Children.Add(_sendToTab, 1, 0);

            _installationsPicker = CreateWheel();
            _installationsPicker.SelectedIndexChanged += (sender, args) =>
            {
                // This check skips changes made by the code and indexes outside the list,
                // including -1.
                if (_doNotUpdate || _installationsPicker.SelectedIndex < 0 || _installationsPicker.SelectedIndex >= _installations.Count) return;
                SelectedInstallation = _installations[_installationsPicker.SelectedIndex];
                // This must come after SelectedInstallation. Its OnPropertyChanged has already
                // rebuilt _thermostats for the new installation, so FirstOrDefault takes from that
                // list and gives null when it is empty.
                SelectedThermostat = _thermostats.FirstOrDefault();
            };

            _thermostatsPicker = CreateWheel();
            _thermostatsPicker.SelectedIndexChanged += (sender, args) =>
            {
                if (_doNotUpdate || _thermostatsPicker.SelectedIndex < 0 || _thermostatsPicker.SelectedIndex >= _thermostats.Count) return;
                // Setting this runs UpdateThermostat, which moves the wheel to the same index
                // inside the guard.
                SelectedThermostat = _thermostats[_thermostatsPicker.SelectedIndex];
            };

            var wheels = new Grid { ColumnSpacing = UIConstants.Padding10, Padding = new Thickness(UIConstants.Padding10, 0) };
            wheels.Children.Add(_installationsPicker, 0, 0);
            wheels.Children.Add(_thermostatsPicker, 1, 0);

            CancelButtonImage = "cancel_blue";
            ConfirmButtonImage = "done_blue";
            Content = new StackLayout
            {
                BackgroundColor = Color.White,
                Spacing = UIConstants.Padding16,
                Padding = new Thickness(0, UIConstants.Padding16),
                Children = { tabs, wheels }
            };

            // This only paints the tabs. The wheels stay empty until InstallationsSource is set.
            UpdateTabs();
        }

        /// <summary>
        /// A tap sets OperationType, and OnPropertyChanged repaints both tabs through UpdateTabs.
        /// </summary>
        private ExtendedContentView CreateTab(string text, int operationType)
        {
            return new ExtendedContentView
            {
                CornerRadius = UIConstants.DefaultCornerRadius,
                BorderColor = UIConstants.DarkTealColor,
                BorderWidth = 1,
                Padding = UIConstants.Padding8,
                Content = new Label
                {
                    Style = UIConstants.SemiBold14TextStyle,
                    HorizontalTextAlignment = TextAlignment.Center,
                    InputTransparent = true,
                    Text = text
                },
                Command = new TKCommand(() => OperationType = operationType)
            };
        }

        /// <summary>
        /// Both wheels show the member named Name of their items, taken from
        /// nameof(Installation.Name).
        /// </summary>
        private static PickerView CreateWheel()
        {
            return new PickerView
            {
                ItemDisplay = nameof(Installation.Name),
                FontSize = UIConstants.FontSize16,
                FontFamily = UIConstants.FontSemiBold,
                TextColor = UIConstants.DarkTealColor,
                IsCircularWheel = false,
                HeightRequest = 150
            };
        }

        private void UpdateTabs()
        {
            foreach (var tab in new[] { _copyFromTab, _sendToTab })
            {
                // With OperationType 1, the send-to tab gets a DarkTealColor fill with white text,
                // and the copy-from tab gets a white fill with DarkTealColor text.
                var isSelected = tab == (OperationType == 0 ? _copyFromTab : _sendToTab);
                tab.BackgroundColor = isSelected ? UIConstants.DarkTealColor : Color.White;
                ((Label)tab.Content).TextColor = isSelected ? Color.White : UIConstants.DarkTealColor;
            }
        }

        private void UpdateInstallation()
        {
            // Null MAC addresses count as "", and the comparison is ordinal. With
            // CurrentThermostat null, any thermostat whose MacAddress is null or empty is left
            // out. A null installation gives an empty list.
            _thermostats = SelectedInstallation?.Thermostats
                               .Where(item => !(item.MacAddress ?? "").Equals(CurrentThermostat?.MacAddress ?? ""))
                               .ToList() ?? new List<Thermostat>();

            _doNotUpdate = true;
            // An installation that is not in the list gives -1, so the wheel shows no selection.
            _installationsPicker.SelectedIndex = _installations.IndexOf(SelectedInstallation);
            _thermostatsPicker.ItemsSource = _thermostats;
            _doNotUpdate = false;

            // This runs last so the selection is checked against the thermostat list just rebuilt.
            UpdateThermostat();
        }

        private void UpdateThermostat()
        {
            // The current thermostat is not offered, so a selection outside the list moves to the
            // first thermostat offered; setting it runs this method again.
            if (!_thermostats.Contains(SelectedThermostat) && _thermostats.Count > 0)
            {
                SelectedThermostat = _thermostats[0];
                // The nested call has already moved the wheel, so nothing is left to do here.
                return;
            }

            _doNotUpdate = true;
            // With an empty list, or a selection the list does not hold, IndexOf gives -1 and the
            // wheel shows no selection.
            _thermostatsPicker.SelectedIndex = _thermostats.IndexOf(SelectedThermostat);
            _doNotUpdate = false;
        }
    }
}
