/*
 * Holds shared app state on one object that views and services read and write. Only
 * CurrentCachedThermostat and CurrentThermostatServerConfig raise PropertyChanged when assigned.
 * The other properties change without notice, so bound views only see edits made inside their
 * ObservableCollections. Reset clears the user, the installations and the current thermostats.
 */
using Zenbeto.HappyHome20.ObjModel;
using Zenbeto.ThermoICE.ObjModel;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JalnoVel.Services.DataService
{
    public class MemorySingletonDataService : IDataService, INotifyPropertyChanged
    {
        private ObservableCollection<Installation> _installations;
        private ObservableCollection<Thermostat> _currentThermostats;
        private Thermostat _currentCachedThermostat;
        private ThermoICEServerConfig _currentThermostatServerConfig;
        private int _selectedInstallationIndex;

        private ObservableCollection<Thermostat> _thermostatsAdd;
        private ObservableCollection<Thermostat> _thermostatsAlreadyAssociated;

        public User User { get; set; }

        public ObservableCollection<Installation> Installations
        {
            get => _installations;
            set => _installations = value;
        }

        public ObservableCollection<Thermostat> CurrentThermostats
        {
            get => _currentThermostats;
            set => _currentThermostats = value;
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the same thermostat is
        /// assigned again.
        /// </summary>
        public Thermostat CurrentCachedThermostat
        {
            get => _currentCachedThermostat;
            set
            {
                _currentCachedThermostat = value;
                RaisePropertyChanged();
            }
        }

        public ThermoICEServerConfig CurrentThermostatServerConfig
        {
            get => _currentThermostatServerConfig;
            set
            {
                _currentThermostatServerConfig = value;
                RaisePropertyChanged();
            }
        }

        public ThermoICEConfigParameters CurrentThermostatConfigParameters { get; set; }
        /// <summary>
        /// Keyed by SettingType, so each setting holds one decimal. It stays null until a caller
        /// assigns a dictionary.
        /// </summary>
        public Dictionary<SettingType, decimal> SettingsValues { get; set; }
        public int SelectedInstallationIndex { get; set; }

        /// <summary>
        /// Sets the user and the two collection fields to null without raising PropertyChanged.
        /// After this, Installations and CurrentThermostats return null rather than empty
        /// collections, and the other properties keep their values.
        /// </summary>
        public void Reset()
        {
            _currentThermostats = null;
            _installations = null;
            User = null;
            _currentThermostats = null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, for example
        /// "CurrentThermostatServerConfig". The null-conditional call does nothing when no handler
        /// is attached.
        /// </summary>
        void RaisePropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Replacing this collection raises no event, so views bound to the old instance keep
        /// showing it.
        /// </summary>
        public ObservableCollection<Thermostat> ThermostatsAdd { get
            {
                return _thermostatsAdd;
            }
            set
            {
                _thermostatsAdd = value;
            }

        }

        public ObservableCollection<Thermostat> ThermostatsAlreadyAssociated { get
            {
                return _thermostatsAlreadyAssociated;
            }
            set
            {
                _thermostatsAlreadyAssociated = value;
            }
        }
        public ThermoICEWiFiActuatorChannel CurrentThermostatThermoIceWiFiActuatorChannelConfig { get; set; }
    }
}
