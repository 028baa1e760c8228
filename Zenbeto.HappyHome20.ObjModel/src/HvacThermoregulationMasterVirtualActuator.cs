/*
 * Exposes an HvacThermoregulationMaster logic object as a virtual actuator with HVAC-mode and
 * cool/heat state properties. Each state property is a VirtualStateProperty whose getter reads
 * AssociatedLogic. Where a setter is given, it calls one of the Actionable methods, which write
 * straight to the logic and set LastMethodResult. The initial Read yields an action that binds the
 * properties to named logic properties, and Dispose unbinds them by the same names, so
 * AssociatedLogic must be assigned before either runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [Attributes.TSInclude]
    public class HvacThermoregulationMasterVirtualActuator : GenericAlwaysOnLogicVirtualActuator, IHVACMode, ICoolHeat
    {
        public override IEnumerable<ActuationModes> AllowedActuationModes
        {
            get
            {
                // Union adds CoolHeat and HVACMode to the base modes without repeating any mode
                // the base already lists.
                return base.AllowedActuationModes.Union(
                                new[] { ActuationModes.CoolHeat, ActuationModes.HVACMode }
                                );
            }
        }

        [Attributes.ExcludeFromJson]
        public override IAlwaysOnLogic AssociatedAlwaysOnLogic
        {
            get { return AssociatedLogic; }
        }
        public HvacThermoregulationMaster AssociatedLogic { get; set; }

        public override FunctionCategory Category
        {
            // The category is fixed at Thermoregulation, and the empty setter discards any value
            // assigned to it.
            get { return FunctionCategory.Thermoregulation; }
            set { }
        }

        [Attributes.ActuationMode(ActuationModes.HVACMode)]
        [Attributes.Settable()]
        public IStateProperty<HvacMode> HvacProgrammedMode { get; protected set; }

        /// <summary>
        /// No setter is passed for this property in the constructor, so it is read-only through the
        /// state-property path; SetCurrentHvacMode writes the logic value directly.
        /// </summary>
        public IStateProperty<HvacMode> HvacCurrentMode { get; protected set; }

        [Attributes.ActuationMode(ActuationModes.CoolHeat)]
        [Attributes.Settable()]
        public IStateProperty<CoolHeatMode> CurrentHeatCool { get; protected set; }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.HVACMode)]
        public virtual void SetProgrammedHvacMode(HvacMode mode)
        {
            AssociatedLogic.HvacProgrammedMode = mode;
            LastMethodResult = true;
        }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.HVACMode)]
        public virtual void SetCurrentHvacMode(HvacMode mode)
        {
            AssociatedLogic.HvacCurrentMode = mode;
            LastMethodResult = true;
        }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.CoolHeat)]
        public virtual void SetCoolHeatMode(CoolHeatMode mode)
        {
            AssociatedLogic.CurrentMode = mode;
            LastMethodResult = true;
        }


        /// <summary>
        /// Routes the generic HVAC mode request to the current mode and leaves the programmed mode
        /// untouched.
        /// </summary>
        public void SetHvacMode(HvacMode mode)
        {
            SetCurrentHvacMode(mode);
        }

        /// <summary>
        /// Create a new object
        /// </summary>
        public HvacThermoregulationMasterVirtualActuator()
        {
            this.HvacProgrammedMode = new VirtualStateProperty<HvacMode>(this, "HvacProgrammedMode",
                () => AssociatedLogic.HvacProgrammedMode, this.SetProgrammedHvacMode);
            this.HvacCurrentMode = new VirtualStateProperty<HvacMode>(this, "HvacCurrentMode",
                () => AssociatedLogic.HvacCurrentMode);
            this.CurrentHeatCool = new VirtualStateProperty<CoolHeatMode>(this, "CurrentHeatCool",
                () => AssociatedLogic.CurrentMode, this.SetCoolHeatMode);
        }

        public override void Init()
        {
            base.Init();
        }

        public override IEnumerable<ReadAction> Read(bool initial)
        {
            // Only the initial read yields work: a single action that binds the three properties
            // and completes at once with true. Later reads yield nothing.
            if (initial)
                yield return new ReadAction(
                    this, "Bind properties",
                     () =>
                     {
                         // CurrentHeatCool is registered under the logic name ActiveSet, while its
                         // getter reads CurrentMode; Dispose must use the same ActiveSet name.
                         this.CurrentHeatCool.Register(this.AssociatedLogic, "ActiveSet", false);
                         this.HvacCurrentMode.Register(this.AssociatedLogic, "HvacCurrentMode", false);
                         this.HvacProgrammedMode.Register(this.AssociatedLogic, "HvacProgrammedMode");
                         return Task.FromResult(true);
                     }
                );
            else
                yield break;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Each UnRegister name must match the name used for that property in Read, or the
            // binding is not removed.
            this.HvacProgrammedMode.UnRegister(this.AssociatedLogic, "HvacProgrammedMode");
            this.HvacCurrentMode.UnRegister(this.AssociatedLogic, "HvacCurrentMode");
            this.CurrentHeatCool.UnRegister(this.AssociatedLogic, "ActiveSet");
        }
    }
}
