/*
 * Weekly programs that drive a thermostat. Each selects its active timetable set from the
 * thermostat's cooling/heating mode. Each timetable period, when run, writes either an HVAC mode
 * or a setpoint to the master that contains it. The masters read the thermostat through its state
 * properties and fall back to defaults when a capability is absent. Once BindPropertyChange has
 * run, they relay the underlying channel properties' Feedback changes as their own property-change
 * events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using Zenbeto.HappyHome20.ObjModel;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    public abstract class ThermoregulationMaster : WeeklyProgram
    {
        /// <summary>
        /// The numeric value of the cooling/heating mode is used directly as the active set index.
        /// </summary>
        public override int ActiveSet => (int) CurrentMode;

        public abstract CoolHeatMode CurrentMode { get; set; }
    }

    public class HvacThermoregulationMasterPeriod : AbstractHvacCronoPeriod
    {
        /// <summary>
        /// Null when the period sits in another kind of weekly program, in which case Go does
        /// nothing.
        /// </summary>
        private HvacThermoregulationMaster Parent => ContainingWeeklyProgram as HvacThermoregulationMaster;

        public override void Go()
        {
            if (Parent != null)
                Parent.HvacCurrentMode = Preset;
        }
    }


    public class HvacThermoregulationMaster : ThermoregulationMaster
    {
        /// <summary>
        /// A two-by-seven grid of cells, each holding a period array. The cells stay null until
        /// deserialization fills the table through DeserializeTo.
        /// </summary>
        private HvacThermoregulationMasterPeriod[,][] mTable = new HvacThermoregulationMasterPeriod[2, 7][];

        public IHVACMode TargetThermostat;

        [DeserializeTo(nameof(mTable)), TSType(nameof(HvacThermoregulationMasterPeriod))]
        public override CronoPeriod[,][] Timetables => mTable;


        /// <summary>
        /// Null when the thermostat does not implement ICoolHeat.
        /// </summary>
        protected IStateProperty<CoolHeatMode> CoolHeatProperty => (TargetThermostat as ICoolHeat)?.CurrentHeatCool;

        /// <summary>
        /// The explicit cast requires TargetThermostat to be a FunctionChannel or null; a null
        /// target is appended as null.
        /// </summary>
        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects => base.ReferencedObjects.Append((FunctionChannel)TargetThermostat);

        [ExcludeFromJson]
        public virtual HvacMode HvacProgrammedMode
        {
            // An enabled program is in charge and is reported as Auto; otherwise the thermostat's
            // current mode is reported.
            get
            {
                if (Enabled)
                    return HvacMode.Auto;
                else
                    return HvacCurrentMode;
            }
            set
            {
                // Cases: enabled with a non-Auto value disables the program and commands that
                // mode; enabled with Auto changes nothing; disabled with a non-Auto value commands
                // it; disabled with Auto re-enables only when the current mode is not Auto.
                // Example: enabled, set Cool, so Enabled becomes false, the thermostat state
                // becomes Cool and one change event fires.
                bool changed = false;
                if (Enabled)
                {
                    if (value != HvacMode.Auto)
                    {
                        Enabled = false;
                        HvacCurrentMode = value;
                        changed = true;
                    }
                }
                else if (value != HvacMode.Auto)
                {
                    HvacCurrentMode = value;
                    changed = true;
                }
                else if (HvacProgrammedMode != HvacMode.Auto)
                {
                    Enabled = true;
                    changed = true;
                }   

                if (changed)
                    FirePropertyChanged(nameof(HvacProgrammedMode));
            } 
        }

        [ExcludeFromJson]
        public virtual HvacMode HvacCurrentMode
        {
            // Reads Feedback, while the setter writes State; these are separate members of the
            // state property.
            get => TargetThermostat?.HvacCurrentMode?.Feedback ?? HvacMode.Auto;
            set
            {
                if(TargetThermostat?.HvacCurrentMode != null)
                    TargetThermostat.HvacCurrentMode.State = value;
            }
        }


        public override CoolHeatMode CurrentMode
        {
            // Heat is the fallback when the thermostat has no cool/heat property or its feedback
            // is not yet valid.
            get => CoolHeatProperty.EnsureValid(CoolHeatMode.Heat);
            set
            {
                // Without a cool/heat property the write is dropped and no event fires.
                if (CoolHeatProperty != null)
                {
                    CoolHeatProperty.State = value;
                    FirePropertyChanged(nameof(CurrentMode));
                }
            }
        }


        /// <summary>
        /// Only channel properties that exist at bind time are subscribed, so one created later is
        /// not observed until the next bind. Only Feedback changes are relayed, renamed to this
        /// master's property.
        /// </summary>
        public override void BindPropertyChange()
        {
            if (TargetThermostat?.HvacCurrentMode?.UnderlyingChannelProperty != null)
                TargetThermostat.HvacCurrentMode.UnderlyingChannelProperty.PropertyChanged += HvacCurrentMode_PropertyChanged;

            if (CoolHeatProperty?.UnderlyingChannelProperty != null)
                CoolHeatProperty.UnderlyingChannelProperty.PropertyChanged += CoolHeat_PropertyChanged;
        }

        public override void UnbindPropertyChange()
        {
            if (TargetThermostat?.HvacCurrentMode?.UnderlyingChannelProperty != null)
                TargetThermostat.HvacCurrentMode.UnderlyingChannelProperty.PropertyChanged -= HvacCurrentMode_PropertyChanged;

            if (CoolHeatProperty?.UnderlyingChannelProperty != null)
                CoolHeatProperty.UnderlyingChannelProperty.PropertyChanged -= CoolHeat_PropertyChanged;
        }

        private void CoolHeat_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ChannelProperty.Feedback))
                FirePropertyChanged(nameof(CurrentMode));
        }

        private void HvacCurrentMode_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ChannelProperty.Feedback))
                FirePropertyChanged(nameof(HvacCurrentMode));
        }
    }

    public class SetpointThermoregulationMasterPeriod : AbstractSetpointCronoPeriod
    {
        private SetpointThermoregulationMaster Parent => ContainingWeeklyProgram as SetpointThermoregulationMaster;

        /// <summary>
        /// Casts to Single, the type of Setpoint.
        /// </summary>
        public override void Go()
        {
            if (Parent != null)
                Parent.Setpoint = (Single)SetpointTemperature;
        }
    }


    public class SetpointThermoregulationMaster : ThermoregulationMaster
    {
        private SetpointThermoregulationMasterPeriod[,][] mTable = new SetpointThermoregulationMasterPeriod[2, 7][];

        public ISetpoint TargetThermostat;

        [DeserializeTo(nameof(mTable)), TSType(nameof(SetpointThermoregulationMasterPeriod))]
        public override CronoPeriod[,][] Timetables => mTable;


        protected IStateProperty<CoolHeatMode> CoolHeatProperty => (TargetThermostat as ICoolHeat)?.CurrentHeatCool;

        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects => base.ReferencedObjects.Append((FunctionChannel)TargetThermostat);

        /// <summary>
        /// Reads back 0 when the thermostat or its setpoint property is missing, and writes are
        /// dropped in that case.
        /// </summary>
        public Single Setpoint
        {
            get => TargetThermostat?.Setpoint?.State ?? 0;
            set
            {
                if (TargetThermostat?.Setpoint != null)
                    TargetThermostat.Setpoint.State = value;
            }
        }


        public override CoolHeatMode CurrentMode
        {
            get => CoolHeatProperty.EnsureValid(CoolHeatMode.Heat);
            // Unlike the HVAC master, no event is raised here; CurrentMode notifications come only
            // from the relayed Feedback change.
            set
            {
                if (CoolHeatProperty != null)
                    CoolHeatProperty.State = value;
            }
        }


        /// <summary>
        /// Same binding rules as the HVAC master: only existing channel properties are observed,
        /// and only their Feedback changes are relayed, as Setpoint or CurrentMode.
        /// </summary>
        public override void BindPropertyChange()
        {
            if (TargetThermostat?.Setpoint?.UnderlyingChannelProperty != null)
                TargetThermostat.Setpoint.UnderlyingChannelProperty.PropertyChanged += Setpoint_PropertyChanged;

            if (CoolHeatProperty?.UnderlyingChannelProperty != null)
                CoolHeatProperty.UnderlyingChannelProperty.PropertyChanged += CoolHeat_PropertyChanged;
        }

        public override void UnbindPropertyChange()
        {
            if (TargetThermostat?.Setpoint?.UnderlyingChannelProperty != null)
                TargetThermostat.Setpoint.UnderlyingChannelProperty.PropertyChanged -= Setpoint_PropertyChanged;

            if (CoolHeatProperty?.UnderlyingChannelProperty != null)
                CoolHeatProperty.UnderlyingChannelProperty.PropertyChanged -= CoolHeat_PropertyChanged;
        }

        private void CoolHeat_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ChannelProperty.Feedback))
                FirePropertyChanged(nameof(CurrentMode));
        }

        private void Setpoint_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ChannelProperty.Feedback))
            {
                FirePropertyChanged(nameof(Setpoint));
            }
        }
    }
}
