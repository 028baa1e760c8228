/*
 * In-memory model of the signed-in user's data: installations, thermostats, the current
 * thermostat's configuration objects, and setpoint values.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Zenbeto.HappyHome20.ObjModel;
using Zenbeto.ThermoICE.ObjModel;
using JalnoVel.Models;
using JalnoVel.Models.Enum;

namespace JalnoVel.Services.DataService
{
    public interface IDataService
    {
        User User { get; set; }
        ObservableCollection<Installation> Installations { get; set; }
        ObservableCollection<Thermostat> CurrentThermostats { get; set; }
        ObservableCollection<Thermostat> ThermostatsAdd { get; set; }
        ThermoICEServerConfig CurrentThermostatServerConfig { get; set; }
        ThermoICEConfigParameters CurrentThermostatConfigParameters { get; set; }
        ThermoICEWiFiActuatorChannel CurrentThermostatThermoIceWiFiActuatorChannelConfig { get; set; }
        /// <summary>
        /// Because this is a dictionary, each SettingType holds at most one decimal value.
        /// </summary>
        Dictionary<SettingType, decimal> SettingsValues { get; set; }
        int SelectedInstallationIndex { get; set; }
        void Reset();
    }
}
