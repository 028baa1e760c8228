/*
 * A crono thermostat extended with an HVAC preset mode. HvacProgrammedMode puts the schedule and
 * the manual mode into one value. Auto means the timetable is enabled, and any other value
 * disables the timetable and stores that mode in HvacCurrentMode. Storing a mode also sets
 * Setpoint from the Setpoints table, keyed by the cool/heat mode and then the HVAC mode.
 * HvacCondition is a small (mode, preset) pair with a text form.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    public class HvacCrono : CronoThermostat
    {
        /// <summary>
        /// The backing store for Timetables; deserialization writes into it directly.
        /// </summary>
        private HvacCronoPeriod[,][] mTable = new HvacCronoPeriod[2, 7][];
        protected HvacMode mMode;

        public Dictionary<CoolHeatMode, Dictionary<HvacMode, Double>> Setpoints { get; set; }
        [ExcludeFromJson]
        public void FireSetpointsChanged() { FirePropertyChanged("Setpoints"); NotifyConfigChanged("Setpoints"); }

        [TSType("HvacCronoPeriod")]
        [DeserializeTo("mTable")]
        public override CronoPeriod[,][] Timetables { get { return mTable; } }

        protected override void FirePropertyChanged(String propName)
        {
            base.FirePropertyChanged(propName);
            if (propName == "Enabled")
                HvacProgrammedMode = HvacProgrammedMode;
        }

        [ExcludeFromJson]
        public virtual HvacMode HvacProgrammedMode
        {
            get
            {
                // For example, an enabled timetable reads as Auto. When it is disabled, the stored
                // manual mode is returned instead.
                return !Enabled ? HvacCurrentMode : HvacMode.Auto;
            }
            set
            {
                // There are four cases. Enabled with Auto changes nothing. Enabled with another
                // mode disables the timetable and stores that mode. Disabled with Auto enables the
                // timetable. Disabled with another mode only stores the mode.
                if (Enabled)
                {
                    if (value != HvacMode.Auto)
                    {
                        Enabled = false;
                        HvacCurrentMode = value;
                    }
                }
                else
                {
                    if (value != HvacMode.Auto)
                        HvacCurrentMode = value;
                    else
                        Enabled = true;
                }
                FirePropertyChanged("HvacProgrammedMode");
            }
        }

        public virtual HvacMode HvacCurrentMode
        {
            get
            {
                return mMode;
            }
            set
            {
                // Auto is rejected here, so mMode only holds Auto if it was set some other way,
                // such as by deserialization.
                if (value == HvacMode.Auto)
                    return;
                if (mMode != value)
                {
                    mMode = value;
                    if (Setpoints != null)
                        this.Setpoint = this.Setpoints[this.CurrentMode][mMode];
                    FirePropertyChanged("HvacCurrentMode");
                    NotifyConfigChanged("HvacCurrentMode");
                }
            }
        }

        [OnDeserialized]
        void OnDeserialized()
        {
            if (Setpoints != null)
                try
                {
                    // A stored Auto is looked up as Off. Any lookup failure is swallowed, which
                    // leaves Setpoint as it was deserialized.
                    this.Setpoint = Setpoints[this.CurrentMode][mMode == HvacMode.Auto ? HvacMode.Off : mMode];
                }
                catch { }
        }
    }

    public struct HvacCondition
    {
        public CoolHeatMode Mode;
        public HvacMode Preset;

        public HvacCondition(CoolHeatMode m, HvacMode p)
        {
            Mode = m;
            Preset = p;
        }
        public override string ToString()
        {
            return "(" + Mode + "," + Preset + ")";
        }
        public static HvacCondition FromString(string s)
        {
            // Drops the first and last characters and splits on the comma, so "(A,B)" gives the
            // parts A and B. Preset is parsed only if Mode parsed, and otherwise keeps its
            // default.
            var parts = s.Substring(1, s.Length - 2).Split(',');
            HvacCondition c = new HvacCondition();
            if (parts.Length == 2
                && Enum.TryParse(parts[0], out c.Mode))
                Enum.TryParse(parts[1], out c.Preset);
            return c;
        }
    }
}
