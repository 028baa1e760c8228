/*
 * Models a KNX presence-sensor actuator channel with two controls, a lock and a lux threshold,
 * each held as a state property that routes to action methods. All three action methods have empty
 * bodies here, so they act only when a subclass overrides them.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class PresenceSensor_ActuatorKNXActuatorChannel : KNXActuatorChannel, ILock, ILuxThreshold
    {
        [Loggable()]
        [Settable()]
        [IsBinding()]
        [ActuationMode(ActuationModes.Lock)]
        [DependantComObjs("Lock")]
        public IStateProperty<bool> IsLocked { get; protected set; }


        [Decimals(0)]
        [Loggable()]
        [Settable()]
        [IsBinding()]
        [ActuationMode(ActuationModes.LuxThreshold)]
        [DependantComObjs("LuxThreshold")]
        public IStateProperty<double> LuxThreshold { get; protected set; }

        [Actionable()]
        [ActuationMode(ActuationModes.Lock)]
        public virtual void Lock()
        { }

        [Actionable()]
        [ActuationMode(ActuationModes.Lock)]
        public virtual void Unlock()
        { }

        [Actionable()]
        [AssociatedProperty(nameof(LuxThreshold))]
        [ActuationMode(ActuationModes.LuxThreshold)]
        public virtual void SetThreshold(double v)
        { }



        public PresenceSensor_ActuatorKNXActuatorChannel()
        {
            // IsLocked gets a map from true to Lock and false to Unlock, and LuxThreshold gets
            // SetThreshold. Method groups bind virtually, so the callback each property stores is
            // a subclass override where one exists.
            IsLocked = new StateProperty<bool>(this, nameof(IsLocked), new System.Collections.Generic.Dictionary<bool, System.Action> { [true] = Lock, [false] = Unlock });
            LuxThreshold = new StateProperty<double>(this, nameof(LuxThreshold), SetThreshold);
        }
    }
}
