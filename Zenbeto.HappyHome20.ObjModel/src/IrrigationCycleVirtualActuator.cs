/*
 * Wraps an IrrigationCycle logic object as an on/off virtual actuator in the AlwaysOnBehaviour
 * category. On, Off and Toggle drive the cycle's forced-on flag. The state properties built in the
 * constructor read and write the cycle, its phases and its enabled flag. The initial Read binds
 * those properties to named cycle properties, and Dispose unbinds them by the same names.
 */
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zenbeto.HappyHome20.ObjModel
{
    [Attributes.TSInclude]
    public class IrrigationCycleVirtualActuator : GenericAlwaysOnLogicVirtualActuator, IOnOff
    {
        public override IEnumerable<ActuationModes> AllowedActuationModes
        {
            get
            {
                return base.AllowedActuationModes.Union(
                                new[] { ActuationModes.OnOff }
                                );
            }
        }

        [Attributes.ExcludeFromJson]
        public override IAlwaysOnLogic AssociatedAlwaysOnLogic
        {
            get { return AssociatedLogic; }
        }
        public override FunctionCategory Category
        {
            // The category is fixed, and assignments to it are discarded.
            get { return FunctionCategory.AlwaysOnBehaviour; }
            set { }
        }

        public IrrigationCycle AssociatedLogic { get; set; }

        /// <summary>
        /// It will Turn on the associated Channel.
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.OnOff)]
        public override void On()
        {
            this.AssociatedLogic.IsOnByForce = true;
            // Records the local time of this call as the cycle's StartTime.
            this.AssociatedLogic.StartTime = System.DateTime.Now;
            this.LastMethodResult = true;
        }

        /// <summary>
        /// It will Turn off the associated Channel.
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.OnOff)]
        public override void Off()
        {
            // Turns every irrigator off first and then clears the force flag.
            this.AssociatedLogic.TurnOffAllIrrigators();
            this.AssociatedLogic.IsOnByForce = false;
            this.LastMethodResult = true;
        }

        /// <summary>
        /// It will Toggle the associated Channel.
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.OnOff)]
        public override void Toggle()
        {
            // Decides on IsOn rather than IsOnByForce, so a cycle that reports on is switched off
            // even if it was not forced on.
            if (this.AssociatedLogic.IsOn)
                this.Off();
            else
                this.On();
        }

        /// <summary>
        /// Holds a 0–1 multiplier that is shared by all phases; see the getter and setter in the
        /// constructor.
        /// </summary>
        [Attributes.Settable()]
        [Attributes.Range(0, 1)]
        public IStateProperty<double> Percentage { get; internal set; }

        [Attributes.ActuationMode(ActuationModes.OnOff)]
        public IStateProperty<bool> IsOnBySchedule { get; }

        public IrrigationCycleVirtualActuator()
        {
            Percentage = new VirtualStateProperty<double>(this, nameof(Percentage),
                () => this.AssociatedLogic.Phases.Select(p => p.PercentageMultiplier).FirstOrDefault(), v =>
                {
                    foreach (var phase in AssociatedLogic.Phases)
                    {
                        phase.PercentageMultiplier = v;
                    }
                });

            IsEnabled = new VirtualStateProperty<bool>(this, nameof(IsEnabled),
                () => this.AssociatedAlwaysOnLogic.Enabled, v => AssociatedAlwaysOnLogic.Enabled = v);

            IsOnBySchedule = new VirtualStateProperty<bool>(this, nameof(IsOnBySchedule),
                () => this.AssociatedLogic.IsOnBySchedule);

            // Writes go through On and Off. Setting true therefore also forces the cycle and
            // stamps StartTime, and setting false turns all irrigators off.
            OnOff = new VirtualStateProperty<bool>(this, nameof(OnOff),
                () => AssociatedLogic.IsOn, v =>
                {
                    if (v)
                        On();
                    else
                        Off();
                });
        }

        [Attributes.ExcludeFromJson]
        public override void Init()
        {
        }

        [Attributes.ExcludeFromJson]
        public override IEnumerable<ReadAction> Read(bool initial)
        {
            // Only the initial read yields the binding action; on later reads the iterator ends
            // with nothing.
            if (initial)
                yield return new ReadAction(
                    this, "Bind properties",
                     () =>
                     {
                         IsEnabled.Register(this.AssociatedLogic, "Enabled", false);
                         OnOff.Register(this.AssociatedLogic, "IsOn", false);
                         IsOnBySchedule.Register(this.AssociatedLogic, nameof(IsOnBySchedule), false);
                         return Task.FromResult(true);
                     }
                );
        }

        [Attributes.ExcludeFromJson]
        public override void Dispose()
        {
            // The null-conditional calls skip any property that was never created.
            IsEnabled?.UnRegister(this.AssociatedLogic, "Enabled");
            OnOff?.UnRegister(this.AssociatedLogic, "IsOn");
            IsOnBySchedule?.UnRegister(this.AssociatedLogic, nameof(IsOnBySchedule));
        }
    }
}
