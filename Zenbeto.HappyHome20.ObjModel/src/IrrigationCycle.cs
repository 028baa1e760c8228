/*
 * Models an irrigation cycle as always-on logic: a list of phases, each driving an irrigator and
 * optionally watched by a water sensor, plus start times and enable flags per day. Whether the
 * cycle runs comes from two independent flags, one set by the schedule and one by forcing, and
 * IsOn is their OR. Disabling the cycle switches every irrigator off before the change is stored
 * and announced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using Zenbeto.HappyHome20.ObjModel.Utils;
using Newtonsoft.Json;
using Zenbeto.HappyHome20.Attributes;
namespace Zenbeto.HappyHome20.ObjModel
{
    public class IrrigationCycle : AlwaysOnLogicBase
    {
        [ExcludeFromJson]
        public DateTime StartTime { get; set; }

        private bool isOnByForce;
        private bool isOnBySchedule;

        public override bool Enabled {
            get { return isEnabled; }
            set {
                // Irrigators are switched off only on a change from enabled to disabled; the
                // events fire on every set, even when the value is unchanged.
                if (isEnabled && !value)
                    TurnOffAllIrrigators();   // Se passo da abilitato a disabilitato spengo

                isEnabled = value;
                FirePropertyChanged("Enabled");
                this.NotifyConfigChanged("Enabled");
            }
        }
        
        public bool IsOn
        {
            get
            {
                return IsOnBySchedule || IsOnByForce;
            }
        }

        [ExcludeFromJson]
        public bool IsOnBySchedule
        {
            get
            {
                return isOnBySchedule;
            }
            set
            {
                // Change events fire only on a real change, and IsOn is announced too because it
                // is derived from this flag.
                if (value != isOnBySchedule)
                {
                    isOnBySchedule = value;
                    FirePropertyChanged("IsOnBySchedule");
                    FirePropertyChanged("IsOn");
                }
            }
        }

        [ExcludeFromJson]
        public bool IsOnByForce
        {
            get
            {
                return isOnByForce;
            }
            set
            {
                // Example: forcing on while the schedule flag is off raises IsOnByForce and IsOn,
                // and IsOn becomes true.
                if (value != isOnByForce)
                {
                    isOnByForce = value;
                    FirePropertyChanged("IsOnByForce");
                    FirePropertyChanged("IsOn");
                }
            }
        }

        /// <summary>
        /// Seven entries each; every day starts enabled and every start time starts null.
        /// </summary>
        public String[] StartingTimes = new String[7];
        public Boolean[] IsDayEnabled = new Boolean[] { true, true, true, true, true, true, true };
        public IList<IrrigationCyclePhase> Phases;

        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects
        {
            get
            {
                // Irrigator channels are cast to FunctionChannel, then only the water sensor
                // channels that are not null are appended.
                return Phases.Select(x => (FunctionChannel)x.IrrigatorFunctionChannel)
                .Concat(Phases.Where(x => x.WaterSensorFunctionChannel != null).
                Select(x => x.WaterSensorFunctionChannel));
            }
        }



        /// <summary>
        /// This logic needs no property bindings and no initialization work, so these overrides are
        /// no-ops.
        /// </summary>
        public override void BindPropertyChange() { }
        public override void UnbindPropertyChange() { }

        public override void Init() { }

        [ExcludeFromJson]
        public IEnumerable<IOnOff> Irrigators
        {
            get
            {
                // Distinct lists an irrigator shared by several phases only once, so it is
                // switched off once.
                return Phases.Select(x => x.Irrigator).Distinct();
            }
        }

        public void TurnOffAllIrrigators()
        {
            if (Irrigators != null)
                foreach (IOnOff irrigator in Irrigators.Where(x => x != null))
                    irrigator.OnOff.State = false;
        }

        protected override string ContainerName
        {
            get
            {
                // Matches the name of ElveVo's IrrigationCycles list.
                return "IrrigationCycles";
            }
        }

    }
}
