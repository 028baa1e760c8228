/*
 * Exposes a SetpointThermoregulationMaster logic object as a virtual actuator offering cool/heat
 * mode and a setpoint. The two state properties read AssociatedLogic on demand, and only Setpoint
 * routes writes back, through SetSetpoint. The action yielded by the initial Read binds them to
 * the logic, and Dispose unbinds them under the same names.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [Attributes.TSInclude]
    public class SetpointThermoregulationMasterVirtualActuator : GenericAlwaysOnLogicVirtualActuator, ICoolHeat, ISetpoint
    {
        public override IEnumerable<ActuationModes> AllowedActuationModes
        {
            get
            {
                // Union adds CoolHeat and Setpoint to the base modes without repeating any mode
                // already present.
                return base.AllowedActuationModes.Union(
                                new[] { ActuationModes.CoolHeat, ActuationModes.Setpoint }
                                );
            }
        }

        [Attributes.ExcludeFromJson]
        public override IAlwaysOnLogic AssociatedAlwaysOnLogic
        {
            get { return AssociatedLogic; }
        }
        public SetpointThermoregulationMaster AssociatedLogic { get; set; }
        public  override FunctionCategory Category
        {
            // The category is fixed at Thermoregulation, and assignments to it are discarded.
            get { return FunctionCategory.Thermoregulation; }
            set { }
        }

        [Attributes.ActuationMode(ActuationModes.CoolHeat)]
        [Attributes.Settable()]
        public IStateProperty<CoolHeatMode> CurrentHeatCool { get; protected set; }

        [Attributes.ActuationMode(ActuationModes.Setpoint)]
        [Attributes.Settable()]
        public IStateProperty<float> Setpoint { get; protected set; }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.Setpoint)]
        public virtual void SetSetpoint(float newValue)
        {
            AssociatedLogic.Setpoint = newValue;
            LastMethodResult = true;
        }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.CoolHeat)]
        public virtual void SetCoolHeatMode(CoolHeatMode mode)
        {
            AssociatedLogic.CurrentMode = mode;
            LastMethodResult = true;
        }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.Setpoint)]
        public void SetpointUp()
        {
            // Steps the logic setpoint by 0.5, so 20.0 becomes 20.5; SetpointDown subtracts the
            // same amount.
            this.AssociatedLogic.Setpoint += 0.5F;
            this.LastMethodResult = true;
        }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.Setpoint)]
        public void SetpointDown()
        {
            this.AssociatedLogic.Setpoint -= 0.5F;
            this.LastMethodResult = true;
        }

        public SetpointThermoregulationMasterVirtualActuator()
        {
            // No setter is passed here, so the mode changes only through SetCoolHeatMode, which
            // writes CurrentMode directly.
            CurrentHeatCool = new VirtualStateProperty<CoolHeatMode>(this, "CurrentHeatCool",
                () => this.AssociatedLogic.CurrentMode);
            Setpoint = new VirtualStateProperty<float>(this, "Setpoint",
                () => this.AssociatedLogic.Setpoint, this.SetSetpoint);
        }

        public override void Init()
        {
            base.Init();
        }

        public override IEnumerable<ReadAction> Read(bool initial)
        {
            // Only the initial read yields the binding action, which completes at once with true;
            // later reads yield nothing.
            if (initial)
                yield return new ReadAction(
                    this, "Bind properties",
                     () =>
                     {
                         this.CurrentHeatCool.Register(this.AssociatedLogic, "CurrentHeatCool", false);
                         this.Setpoint.Register(this.AssociatedLogic, "Setpoint", false);
                         return Task.FromResult(true);
                     }
                );
            else
                yield break;
        }

        public override void Dispose()
        {
            base.Dispose();
            // These names must match those used in Read: CurrentHeatCool and Setpoint.
            this.CurrentHeatCool.UnRegister(this.AssociatedLogic, "CurrentHeatCool");
            this.Setpoint.UnRegister(this.AssociatedLogic, "Setpoint");
        }
    }
}
