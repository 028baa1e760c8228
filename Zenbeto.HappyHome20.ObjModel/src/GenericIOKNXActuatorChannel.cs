/*
 * Defines generic value channels for KNX and Zigbee, each as a sensor class and an actuator class
 * holding one settable double Value. Each constructor builds Value as a StateProperty wired to the
 * class's own SetValue, which is empty and virtual, so a subclass supplies the behaviour. The
 * sensor classes can produce a virtual actuator of the same bus type through ToActuator.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class GenericIOKNXSensorChannel : KNXSensorChannel, IGenericSensor
    {
        /// <summary>
        /// Only the KNX classes carry DependantComObjs("*"); the Zigbee Value properties lack it.
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.Generic)]
        [DependantComObjs("*")]
        public IStateProperty<double> Value { get; protected set; }

        /// <summary>
        /// Does nothing unless overridden; this is the method handed to Value in the constructor.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.Generic)]
        [AssociatedProperty(nameof(Value))]
        public virtual void SetValue(double v)
        {

        }

        public GenericIOKNXSensorChannel()
        {
            // Passing the virtual SetValue as a method group binds the delegate to the most
            // derived override, so a subclass's SetValue is the one Value receives even though
            // this base constructor runs first.
            this.Value = new StateProperty<double>(this, nameof(Value), SetValue);
        }

        /// <summary>
        /// Creates a new actuator of the same bus type, marked IsVirtual, reusing this sensor's
        /// ActuationModesMap value. Only those two members are set, so the actuator's Value is a
        /// fresh property and the sensor's current reading is not carried over.
        /// </summary>
        public GenericIOKNXActuatorChannel ToActuator()
        {
            return new GenericIOKNXActuatorChannel()
            {
                ActuationModesMap = ActuationModesMap,
                IsVirtual = true
            };
        }
    }

    [TSInclude]
    public class GenericIOKNXActuatorChannel : KNXActuatorChannel, IGeneric
    {
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.Generic)]
        [DependantComObjs("*")]
        public IStateProperty<double> Value { get; protected set; }

        [Actionable]
        [ActuationMode(ActuationModes.Generic)]
        [AssociatedProperty(nameof(Value))]
        public virtual void SetValue(double v)
        {

        }

        public GenericIOKNXActuatorChannel()
        {
            this.Value = new StateProperty<double>(this, nameof(Value), SetValue);
        }
    }

    [TSInclude]
    public class GenericIOZigbeeSensorChannel : ZigbeeSensorChannel, IGenericSensor
    {
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.Generic)]
        public IStateProperty<double> Value { get; protected set; }

        [Actionable]
        [ActuationMode(ActuationModes.Generic)]
        [AssociatedProperty(nameof(Value))]
        public virtual void SetValue(double v)
        {

        }

        public GenericIOZigbeeSensorChannel()
        {
            this.Value = new StateProperty<double>(this, nameof(Value), SetValue);
        }

        /// <summary>
        /// Zigbee counterpart of the KNX ToActuator above, setting the same two members.
        /// </summary>
        public GenericIOZigbeeActuatorChannel ToActuator()
        {
            return new GenericIOZigbeeActuatorChannel()
            {
                ActuationModesMap = ActuationModesMap,
                IsVirtual = true
            };
        }
    }

    [TSInclude]
    public class GenericIOZigbeeActuatorChannel : ZigbeeActuatorChannel, IGeneric
    {
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.Generic)]
        public IStateProperty<double> Value { get; protected set; }

        [Actionable]
        [ActuationMode(ActuationModes.Generic)]
        [AssociatedProperty(nameof(Value))]
        public virtual void SetValue(double v)
        {

        }

        public GenericIOZigbeeActuatorChannel()
        {
            this.Value = new StateProperty<double>(this, nameof(Value), SetValue);
        }
    }
}
