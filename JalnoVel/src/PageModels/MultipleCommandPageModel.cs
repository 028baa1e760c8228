/*
 * Drives a screen where the user picks several thermostats of one installation and sends them all
 * one shared command. Init takes the installation and drops the thermostats that are in hotel mode
 * for the current user. If none remain, it hides the search box and shows a permission message
 * instead of the list. Tapping a cell toggles that thermostat in a selection set, and the set
 * enables the menu button. The menu either opens a mode-and-temperature picker or asks to confirm
 * a heat/cool switch; each path sends one REST command for the selected thermostats and then pops
 * the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using System.Windows.Input;
using FreshMvvm;
using Zenbeto.HappyHome20.ObjModel;
using JalnoVel.CustomViews;
using JalnoVel.CustomViews.Pickers;
using JalnoVel.Helpers;
using JalnoVel.Libraries;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using JalnoVel.Pages.Cells;
using JalnoVel.Pages.Popups;
using JalnoVel.Resources;
using JalnoVel.Services;
using JalnoVel.Services.RestService;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalnoVel.PageModels
{
    public class MultipleCommandPageModel : CommonBasePageModel
    {
        /// <summary>
        /// Menu popup, rebuilt by CreateMenuPicker on every menu tap so its options follow the
        /// user's administrator flag at that moment.
        /// </summary>
        private JalnoVel.Pages.Popups.Picker _menuPicker;
        /// <summary>
        /// Created only when menu option 0 is chosen; the SelectedThermoIceMode setter writes to
        /// this picker, so a mode value arriving through the picker's two-way binding expects it to
        /// exist.
        /// </summary>
        private ModeAndTemperaturePicker _multipleCommandPicker;
        /// <summary>
        /// True when every thermostat of the installation is in hotel mode for the current user; in
        /// that case no list is built and search text changes do not refilter.
        /// </summary>
        private bool _allHotelMode;

        private string _searchEntryText;
        public string SearchEntryText
        {
            get => _searchEntryText;
            set
            {
                _searchEntryText = value;
                RaisePropertyChanged(nameof(SearchEntryText));
                // Refiltering is skipped in all-hotel mode so the permission message set by Init
                // stays shown in place of the list.
                if (!_allHotelMode)
                {
                    FilterThermostats();
                }
            }
        }

        private bool _searchEntryTextIsVisible;
        public bool SearchEntryTextIsVisible
        {
            get => _searchEntryTextIsVisible;
            set
            {
                _searchEntryTextIsVisible = value;
                RaisePropertyChanged(nameof(SearchEntryTextIsVisible));
            }
        }

        private string _thermostatNotFoundText;
        public string ThermostatNotFoundText
        {
            get => _thermostatNotFoundText;
            set
            {
                _thermostatNotFoundText = value;
                RaisePropertyChanged(nameof(ThermostatNotFoundText));
            }
        }

        private bool _thermostatNotFoundIsVisible;
        public bool ThermostatNotFoundIsVisible
        {
            get => _thermostatNotFoundIsVisible;
            set
            {
                _thermostatNotFoundIsVisible = value;
                RaisePropertyChanged(nameof(ThermostatNotFoundIsVisible));
            }
        }

        private Installation _installation;
        public Installation Installation
        {
            get => _installation;
            set
            {
                _installation = value;
                RaisePropertyChanged(nameof(Installation));
            }
        }

        private ObservableCollection<Thermostat> _thermostats;
        public ObservableCollection<Thermostat> Thermostats
        {
            get => _thermostats;
            set
            {
                _thermostats = value;
                RaisePropertyChanged(nameof(Thermostats));
            }
        }

        /// <summary>
        /// Thermostats the user has tapped, read by every command sender as the target list; it is
        /// recreated empty in ViewIsAppearing and is null until the view first appears.
        /// </summary>
        private ObservableCollection<Thermostat> _selectedThermostats;

        private bool _thermostatItemIsSelectable;
        public bool ThermostatItemIsSelectable
        {
            get => _thermostatItemIsSelectable;
            set
            {
                _thermostatItemIsSelectable = value;
                RaisePropertyChanged(nameof(ThermostatItemIsSelectable));
            }
        }

        private DataTemplate _thermostatCellTemplate;
        public DataTemplate ThermostatCellTemplate
        {
            get => _thermostatCellTemplate;
            set
            {
                _thermostatCellTemplate = value;
                RaisePropertyChanged(nameof(ThermostatCellTemplate));
            }
        }

        /// <summary>
        /// Set by UpdateUI to row count times the fixed cell height, e.g. 4 rows with a cell height
        /// of 50 give 200, so the list is sized to its content.
        /// </summary>
        private int _thermostatsListHeight;
        public int ThermostatsListHeight
        {
            get => _thermostatsListHeight;
            set
            {
                _thermostatsListHeight = value;
                RaisePropertyChanged(nameof(ThermostatsListHeight));
            }
        }

        private bool _menuButtonIsEnabled;
        public bool MenuButtonIsEnabled
        {
            get => _menuButtonIsEnabled;
            set
            {
                _menuButtonIsEnabled = value;
                RaisePropertyChanged(nameof(MenuButtonIsEnabled));
            }
        }

        private ICommand _thermostatCellTapCommand;
        public ICommand ThermostatCellTapCommand
        {
            get => _thermostatCellTapCommand;
            set
            {
                _thermostatCellTapCommand = value;
                RaisePropertyChanged(nameof(ThermostatCellTapCommand));
            }
        }

        private ICommand _menuButtonCommand;
        public ICommand MenuButtonCommand
        {
            get => _menuButtonCommand;
            set
            {
                _menuButtonCommand = value;
                RaisePropertyChanged(nameof(MenuButtonCommand));
            }
        }

        private ICommand _closeButtonCommand;
        public ICommand CloseButtonCommand
        {
            get => _closeButtonCommand;
            set
            {
                _closeButtonCommand = value;
                RaisePropertyChanged(nameof(CloseButtonCommand));
            }
        }

        private decimal _selectedManualTemperature;
        public decimal SelectedManualTemperature
        {
            get => _selectedManualTemperature;
            set
            {
                _selectedManualTemperature = value;
                RaisePropertyChanged(nameof(SelectedManualTemperature));
            }
        }

        private ThermoIceMode _selectedThermoIceMode;
        public ThermoIceMode SelectedThermoIceMode
        {
            get => _selectedThermoIceMode;
            set
            {
                _selectedThermoIceMode = value;
                // Any mode other than None enables confirmation; nothing here disables the button
                // again if the mode later returns to None.
                if (_selectedThermoIceMode != ThermoIceMode.None)
                {
                    _multipleCommandPicker.ConfirmButtonIsEnabled = true;
                }
                RaisePropertyChanged(nameof(SelectedThermoIceMode));
            }
        }

        private string _totalThermostatLabelText;
        public string TotalThermostatLabelText
        {
            get => _totalThermostatLabelText;
            set
            {
                _totalThermostatLabelText = value;
                RaisePropertyChanged(nameof(TotalThermostatLabelText));
            }
        }

        public MultipleCommandPageModel(IContainer container) : base(container)
        {
            // Each cell is built with the temperature unit cached at the moment the cell is
            // created, so cells made after a unit change use the new unit.
            ThermostatCellTemplate = new DataTemplate(() =>
                {
                    return new ThermostatCell(CacheService.CurrentTemperatureUnitMeasure);
                });
            // Both bindings use this page model as explicit source, so cells reach selectability
            // and the tap command regardless of their own binding context (the thermostat item).
            ThermostatCellTemplate.SetBinding(ThermostatCell.IsSelectableProperty, new Binding(nameof(ThermostatItemIsSelectable), BindingMode.Default, null, null, null, source:this));
            ThermostatCellTemplate.SetBinding(ThermostatCell.CellTapCommandProperty, new Binding(nameof(ThermostatCellTapCommand), BindingMode.Default, null, null, null, source:this));
            ThermostatCellTapCommand = new Command((param) =>
            {
                // Tapping a selected thermostat removes it and tapping any other adds it, so
                // selection works as a toggle; parameters that are not a Thermostat are ignored.
                if (param is Thermostat currentThermostat)
                {
                    if (_selectedThermostats.Contains(currentThermostat))
                    {
                        _selectedThermostats.Remove(currentThermostat);
                    }
                    else
                    {
                        _selectedThermostats.Add(currentThermostat);
                    }

                    // The menu is usable only while at least one thermostat is selected, since
                    // every menu action targets the selection.
                    MenuButtonIsEnabled = _selectedThermostats.Count > 0;
                }
            });
            MenuButtonCommand = new TKCommand(async () =>
            {
                // The picker must exist before the push, and rebuilding it here keeps the option
                // list matched to the current administrator flag.
                CreateMenuPicker();
                await PopupNavigation.Instance.PushAsync(_menuPicker);
            });
            CloseButtonCommand = new TKCommand(async () =>
            {
                await CoreMethods.PopPageModel(true);
            });
            // A hardware back press takes the same path as the close button: a modal pop of this
            // page model.
            OnBackPressedSubject.Subscribe(async value =>
                {
                    await CoreMethods.PopPageModel(true);
                });
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // Starts empty so the list has a collection to bind to even when initData is not an
            // Installation.
            Thermostats = new ObservableCollection<Thermostat>();
            if (initData is Installation installation)
            {
                Installation = installation;
                _allHotelMode = true;
                // The flag starts true and is cleared by any thermostat not in hotel mode; with an
                // empty thermostat list it stays true and the permission message is shown.
                Installation.Thermostats.ForEach(item =>
                {
                    if (!item.HotelModeForCurrentUser)
                    {
                        _allHotelMode = false;
                    }
                });
                if (_allHotelMode)
                {
                    SearchEntryTextIsVisible = false;
                    ShowHideThermostatNotFound(true, AppLocalizations.multiple_command_page_permission);
                }
                else
                {
                    SearchEntryTextIsVisible = true;
                    // Only thermostats outside hotel mode for the current user are listed and
                    // counted in the total label.
                    var tmp = Installation.Thermostats.Where(item => !item.HotelModeForCurrentUser);
                    Thermostats = new ObservableCollection<Thermostat>(tmp);
                    TotalThermostatLabelText = string.Format(AppLocalizations.home_page_thermostat_count_label, Thermostats.Count);
                    UpdateUI();
                }
            }
        }

        protected override void ViewIsAppearing(object sender, System.EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // A fresh, empty selection on every appearance, so returning to the page starts with
            // nothing selected; MenuButtonIsEnabled is not reset here.
            _selectedThermostats = new ObservableCollection<Thermostat>();
            ThermostatItemIsSelectable = true;
        }

        private void UpdateUI()
        {
            ThermostatsListHeight = _thermostats.Count * UIConstants.DefaultItemListCellHeight;
            // Each list refresh hides the not-found message; FilterThermostats may show it again
            // right after.
            ThermostatNotFoundIsVisible = false;
        }

        private void CreateMenuPicker()
        {
            List<string> menuOptions;
            bool[] redElementsInMenuOptions;
            // Administrators get three options (send command, heat, cool), others only send
            // command, so indices 1 and 2 exist only for administrators; the red-flag arrays match
            // the option count and stay all false, so no option is marked red.
            if (Installation.CurrentUserIsAdministrator)
            {
                menuOptions = new List<string>() { AppLocalizations.multiple_command_page_menu_send_command, AppLocalizations.multiple_command_page_menu_heat, AppLocalizations.multiple_command_page_menu_cool };
                redElementsInMenuOptions = new bool[3];
            }
            else
            {
                menuOptions = new List<string>() { AppLocalizations.multiple_command_page_menu_send_command };
                redElementsInMenuOptions = new bool[1];
            }
            _menuPicker = new JalnoVel.Pages.Popups.Picker
            {
                CancelButtonImage = "cancel_blue",
                LowerOptions = menuOptions,
                RedLowerOptions = redElementsInMenuOptions,
                OnDismiss = async (confirm, index, value) =>
                {
                    // A cancelled menu does nothing; index is the chosen option's position in
                    // menuOptions.
                    if (!confirm) return;
                    switch (index)
                    {
                        case 0:
                            // Initial temperature shown by the new picker; the two-way binding
                            // below writes the user's choice back into this property.
                            SelectedManualTemperature = 20.1M;
                            // Temperature steps and bounds follow the cached unit, picking the
                            // Celsius or Fahrenheit limits.
                            _multipleCommandPicker = new ModeAndTemperaturePicker()
                            {
                                TemperatureIntValues = UIConstants.TemperatureMultipleCommandIntValues(CacheService.CurrentTemperatureUnitMeasure),
                                MaxTemperatureValue = (decimal)(CacheService.CurrentTemperatureUnitMeasure == TemperatureUnitMeasure.Celsius ? UIConstants.MaxTemperatureCelsius : UIConstants.MaxTemperatureFahrenheit),
                                MinTemperatureValue = (decimal)(CacheService.CurrentTemperatureUnitMeasure == TemperatureUnitMeasure.Celsius ? UIConstants.MinTemperatureCelsius : UIConstants.MinTemperatureFahrenheit),
                                HeaderLabelText = AppLocalizations.multiple_command_page_mode_selector_header,
                                ConfirmButtonIsEnabled = false,
                                OnDismiss = async (confirmMultipleCmdPicker, indexMultipleCmdPicker, valueMultipleCmdPicker) =>
                                {
                                    // Only a confirmation that reports index -2 sends anything;
                                    // every other dismissal leaves the thermostats untouched.
                                    if (confirmMultipleCmdPicker && indexMultipleCmdPicker == -2)
                                    {
                                        try
                                        {
                                            await Hud.Instance.ShowProgress(AppLocalizations.generic_wait, true);
                                            HvacMode hvacMode = new HvacMode();
                                            // The picker works in the user's unit; the setpoint is
                                            // converted to Celsius before it is sent, and is used
                                            // only by the Manual case.
                                            decimal setpoint = UnitConversionHelper.Convert(SelectedManualTemperature, CacheService.CurrentTemperatureUnitMeasure, TemperatureUnitMeasure.Celsius);
                                            switch (SelectedThermoIceMode)
                                            {
                                                case ThermoIceMode.Manual:
                                                    // Manual sends only SetSetpoint; each remaining mode
                                                    // is mapped to an HvacMode here and sent after the
                                                    // switch.
                                                    await RestServices.CallThermostatsCommand(_selectedThermostats.ToList(), ThermoIceChannel.ThermoICE, "SetSetpoint", new decimal[] { setpoint }.Cast<object>().ToArray());
                                                    break;
                                                case ThermoIceMode.None:
                                                    return;
                                                case ThermoIceMode.Off:
                                                    hvacMode = HvacMode.Off;
                                                    break;
                                                case ThermoIceMode.Auto:
                                                    hvacMode = HvacMode.Auto;
                                                    break;
                                                case ThermoIceMode.Comfort:
                                                    hvacMode = HvacMode.Comfort;
                                                    break;
                                                case ThermoIceMode.Economy:
                                                    hvacMode = HvacMode.Eco;
                                                    break;
                                                case ThermoIceMode.Precomfort:
                                                    hvacMode = HvacMode.Precomfort;
                                                    break;
                                            }

                                            // Manual was already sent above, so only the mapped
                                            // HVAC modes reach this call, with the enum's integer
                                            // value as the single argument.
                                            if (SelectedThermoIceMode != ThermoIceMode.None && SelectedThermoIceMode != ThermoIceMode.Manual)
                                            {
                                                await RestServices.CallThermostatsCommand(_selectedThermostats.ToList(), ThermoIceChannel.ThermoICE, "SetHvacMode", new int[] { (int)hvacMode }.Cast<object>().ToArray());
                                            }
                                            await Hud.Instance.Dismiss();
                                            // Waits one second after hiding the progress indicator
                                            // before popping the page modally.
                                            await Task.Delay(1000);
                                            await CoreMethods.PopPageModel(true);
                                        }
                                        catch (RestServices.RestServicesException exception)
                                        {
                                            await HandleApiError(exception);
                                        }
                                        catch (RestServices.MultipleCallsException multipleCallsException)
                                        {
                                            await HandleMultipleCallsApiError(multipleCallsException);
                                        }
                                    }
                                }
                            };
                            // Two-way bindings let the picker write the chosen mode and
                            // temperature into these properties, which the dismiss handler reads
                            // when the user confirms.
                            _multipleCommandPicker.SetBinding(ModeAndTemperaturePicker.HVACModeSelectedProperty, new Binding(nameof(SelectedThermoIceMode), BindingMode.TwoWay, null, null, null, this));
                            _multipleCommandPicker.SetBinding(ModeAndTemperaturePicker.TemperatureValueProperty, new Binding(nameof(SelectedManualTemperature), BindingMode.TwoWay, null, null, null, this));
                            await PopupNavigation.Instance.PushAsync(_multipleCommandPicker);
                            break;

                        case 1:
                            // Heat is acted on only for administrators; the non-administrator menu
                            // has a single option.
                            if (Installation.CurrentUserIsAdministrator)
                            {
                                await AskConfirmationAndChangeMode(CoolHeatMode.Heat);
                            }
                            break;

                        case 2:
                            await AskConfirmationAndChangeMode(CoolHeatMode.Cool);
                            break;
                    }
                }
            };
        }

        /// <summary>
        /// Rebuilds the list from DataService.CurrentThermostats, always leaving out hotel-mode
        /// thermostats. An empty or whitespace search lists them all; otherwise the Name is matched
        /// case-insensitively as a substring and null names are skipped, e.g. "liv" matches "Living
        /// Room".
        /// </summary>
        private void FilterThermostats()
        {
            // Cleared and refilled in place, so the bound collection instance stays the same.
            Thermostats.Clear();
            if (string.IsNullOrWhiteSpace(SearchEntryText))
            {
                DataService.CurrentThermostats.ForEach(item =>
                {
                    if (!item.HotelModeForCurrentUser)
                    {
                        Thermostats.Add(item);
                    }
                });
                UpdateUI();
            }
            else
            {
                var filteredReceiversList = DataService.CurrentThermostats.Where(thermostat => thermostat.Name != null && thermostat.Name.ToLower().Contains(SearchEntryText.ToLower()) && !thermostat.HotelModeForCurrentUser).ToList();
                filteredReceiversList.ForEach(Thermostats.Add);
                UpdateUI();
                // The not-found message appears only when a non-blank search matches nothing; a
                // blank search leaves it hidden by UpdateUI.
                ShowHideThermostatNotFound(filteredReceiversList.Count == 0, AppLocalizations.home_page_thermostat_not_found_label);
            }
        }

        private void ShowHideThermostatNotFound(bool show, string text)
        {
            ThermostatNotFoundText = text;
            ThermostatNotFoundIsVisible = show;
        }

        /// <summary>
        /// Shows a heat or cool confirmation message; on confirm it sends SetCoolHeatMode with the
        /// enum's integer value to the selected thermostats, then pops the page after a one-second
        /// pause. Declining sends nothing.
        /// </summary>
        private async Task AskConfirmationAndChangeMode(CoolHeatMode coolHeatMode)
        {
            await ShowConfirmPopup(coolHeatMode == CoolHeatMode.Cool ? AppLocalizations.multiple_command_page_menu_cool_message : AppLocalizations.multiple_command_page_menu_heat_message,
                async (confirm) =>
                {
                    if (confirm)
                    {
                        try
                        {
                            await Hud.Instance.ShowProgress(AppLocalizations.generic_wait, true);
                            await RestServices.CallThermostatsCommand(_selectedThermostats.ToList(), ThermoIceChannel.ThermoICE, "SetCoolHeatMode", new int[] { (int)coolHeatMode }.Cast<object>().ToArray());
                            await Hud.Instance.Dismiss();
                            await Task.Delay(1000);
                            await CoreMethods.PopPageModel(true);
                        }
                        catch (RestServices.RestServicesException exception)
                        {
                            await HandleApiError(exception);
                        }
                        catch (RestServices.MultipleCallsException multipleCallsException)
                        {
                            await HandleMultipleCallsApiError(multipleCallsException);
                        }
                    }
                });
        }

        private async Task RemoveSelectedThermostats()
        {
            await HideDeleteThermostatsOfInstallation(_selectedThermostats.ToList(), Installation, async () =>
            {
                await CoreMethods.PopPageModel(true);
            });
        }
    }
}
