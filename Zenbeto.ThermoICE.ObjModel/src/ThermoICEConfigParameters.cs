/*
 * Holds a device's configurable settings as a plain property bag whose initializers supply the
 * values a fresh instance starts with. Control-loop settings are split into separate heat and cool
 * sets through AlgoParamsData, and timetables hold ThermoICECronoPeriod entries. The enums give
 * each option an explicit integer value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Zenbeto.ThermoICE.ObjModel
{
    public class ThermoICEConfigParameters
    {
        public string InstallationName { get; set; } 
        public string DeviceName { get; set; }
        public string TemperatureUnit { get; set; } = "C";
        public bool HotelMode { get; set; } = false;
        public ThermoregulationAlgorithm Thermoregulation { get; set; } = ThermoregulationAlgorithm.HeatCoolTwoWays;
        public LockSettingsValue LockSettings { get; set; } = LockSettingsValue.Unlocked;
        public bool AssociationOpen { get; set; } = true;
        public int Backlight { get; set; } = 80;
        public bool AlternateDisplay { get; set; } = true;
        public bool DisplayOffInStandby { get; set; } = false;
        public bool Buzzer { get; set; } = true;
        public bool Proximity { get; set; } = true;
        public float TemperatureAdjustValue { get; set; } = 0;
        public bool EnablePreactivation { get; set; } = false;
        public HumidityRegulationMode HumidityRegulation { get; set; } = HumidityRegulationMode.Disabled;
        public int HumidityAdjustValue { get; set; } = 0;
        public int HumidityThreshold { get; set; } = 55;
        public int HumidityThresholdHysteresis { get; set; } = 15;
        public float HotelSetpointMaxDelta { get; set; } = 3;
        public AuxTemperatureSensorFunction AuxTemperatureSensor { get; set; } = AuxTemperatureSensorFunction.Disabled;
        public int AuxTemperatureSensorWeigth { get; set; } = 10;
        public float FloorTemperatureAlarmValue { get; set; } = 50;
        /// <summary>
        /// Each instance gets its own AlgoParamsData, so changing one configuration's parameters
        /// never alters another's.
        /// </summary>
        public AlgoParamsData AlgoParams { get; set; } = new AlgoParamsData();
        /// <summary>
        /// Only the outer 2-by-7 grid is allocated here; every cell starts null until an array of
        /// periods is assigned to it, so code reading the cells has to allow for null.
        /// </summary>
        public ThermoICECronoPeriod[,][] Timetables { get; set; } = new ThermoICECronoPeriod[2, 7][];
    }

    public class AlgoParamsData
    {
        public AlgoParams Heat { get; set; } = new AlgoParams();
        public AlgoParams Cool { get; set; } = new AlgoParams();
    }

    public class AlgoParams
    {
        /// <summary>
        /// With no initializer, Algo defaults to OnOff, the enum's zero member, while the numeric
        /// settings below start at their listed values.
        /// </summary>
        public ControlAlgoritm Algo { get; set; }
        public float OnOffHysteresis { get; set; } = 0.2f;
        public float Bandwidth { get; set; } = 2;
        public int IntegrationTime { get; set; } = 60;
        public int CycleTime { get; set; } = 60;
    }

    /// <summary>
    /// Members carry explicit numbers, so reordering or inserting members does not shift existing
    /// values; keep them unchanged wherever the integer form is stored or sent.
    /// </summary>
    public enum ThermoregulationAlgorithm
    {
        HeatOnly = 0,
        CoolOnly = 1,
        HeatCoolTwoWays = 2,
        HeatCoolFourWays = 3
    }

    public enum LockSettingsValue
    {
        Locked = 0,
        BaseParametersUnlocked = 1,
        Unlocked = 2
    }

    public enum ControlAlgoritm
    {
        OnOff = 0,
        PI = 1
    }

    public enum HumidityRegulationMode
    {
        Disabled = 0,
        Humidification = 1,
        Dehumidification = 2
    }

    public enum AuxTemperatureSensorFunction
    {
        Disabled = 0,
        Ambient_GW1x900 = 1,
        Ambient_GW10800 = 2,
        Floor_GW10800 = 3
    }
}
