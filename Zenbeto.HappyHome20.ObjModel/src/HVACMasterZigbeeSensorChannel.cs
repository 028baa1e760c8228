/*
 * Models a Zigbee sensor channel with the same two HVAC selections as the KNX variant, cool/heat
 * and HVAC mode, each a settable, loggable, binding state property wired to a setter. Unlike the
 * KNX class, neither property names any DependantComObjs. The constructor creates both properties
 * after the base constructor has run.
 */
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// HVACMaster on Zigbee bus
    /// </summary>
    [Attributes.TSInclude]
    public class HVACMasterZigbeeSensorChannel : ZigbeeSensorChannel, ICoolHeatSensor, IHVACModeSensor
    {
        /// <summary>
        /// Current CoolHeat selection
        /// </summary>
        [Attributes.Loggable, Attributes.Settable, Attributes.IsBinding]
        [Attributes.ActuationMode(ActuationModes.CoolHeat)]
        public IStateProperty<CoolHeatMode> CurrentHeatCool { get; protected set; }

        /// <summary>
        /// Current Hvac mode selection
        /// </summary>
        [Attributes.Loggable, Attributes.Settable, Attributes.IsBinding]
        [Attributes.ActuationMode(ActuationModes.HVACMode)]
        public IStateProperty<HvacMode> HvacCurrentMode { get; protected set; }
  
        /// <summary>
        /// Set CoolHeat mode
        /// </summary>
        /// <param name="mode"></param>
        [Attributes.Actionable, Attributes.AssociatedProperty("CurrentHeatCool")]
        [Attributes.ActuationMode(ActuationModes.CoolHeat)]
        public virtual void SetCoolHeatMode(CoolHeatMode mode) { }

        /// <summary>
        /// Sets HVAC mode
        /// </summary>
        /// <param name="mode"></param>
        [Attributes.Actionable, Attributes.AssociatedProperty("HvacCurrentMode")]
        [Attributes.ActuationMode(ActuationModes.HVACMode)]
        public virtual void SetHvacMode(HvacMode mode) { }

    
        /// <summary>
        /// Ctor
        /// </summary>
        public HVACMasterZigbeeSensorChannel() : base()
        {
            // Because SetCoolHeatMode is virtual, the delegate stored here calls a subclass
            // override when one exists. The name from nameof must match the literal in the
            // method's AssociatedProperty attribute.
            CurrentHeatCool = new StateProperty<CoolHeatMode>(this, nameof(CurrentHeatCool), SetCoolHeatMode);
            // SetHvacMode is bound the same way, and its AssociatedProperty literal must match
            // this name.
            HvacCurrentMode = new StateProperty<HvacMode>(this, nameof(HvacCurrentMode), SetHvacMode);
        }
    }
}
