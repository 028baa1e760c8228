/*
 * Carries server-side options for geofencing and thermal comfort, with ThermoICEServerConfigFull
 * adding the user's at-home state on top of the shared settings.
 */
namespace Zenbeto.ThermoICE.ObjModel
{
    public class ThermoICEServerConfig
    {
        // configure device geofencing
        public bool GeofencingEnable { get; set; }
        public bool SendGeofencingNotifications { get; set; }
        public bool AllowEndUsersToAddGeofencingDevice { get; set; } 
        public bool AskUserConfirmForGeofencingAction { get; set; }
        public string ExitHomeAction { get; set; } 
        public string EnterHomeAction { get; set; }
        // configure device thermal comfort
        public bool ThermalComfortEnable { get; set; }
        public bool SendThermalComfortNotifications { get; set; }
        public string SummerStartDate { get; set; }
        public string WinterStartDate { get; set; }
        /// <summary>
        /// Nullable thresholds keep an unset limit (null) distinct from an explicit value,
        /// including zero; decimal keeps temperatures such as 21.5 exact, unlike float.
        /// </summary>
        public decimal? TemperatureMaxSummer { get; set; }
        public decimal? TemperatureMaxWinter { get; set; }
        public decimal? TemperatureMinSummer { get; set; }
        public decimal? TemperatureMinWinter { get; set; }
        public byte? RelativeHumidityMaxSummer { get; set; }
        public byte? RelativeHumidityMaxWinter { get; set; }
        public byte? RelativeHumidityMinSummer { get; set; }
        public byte? RelativeHumidityMinWinter { get; set; }
        public byte? SpecificHumidityMaxSummer { get; set; }
        public byte? SpecificHumidityMaxWinter { get; set; }
    }

    /// <summary>
    /// Extends the base settings with a nullable UserAtHome, so an unknown presence state stays
    /// distinct from false.
    /// </summary>
    public class ThermoICEServerConfigFull : ThermoICEServerConfig
    {
        // configure device geofencing (full only)
        public bool? UserAtHome { get; set; } 
    }
}
