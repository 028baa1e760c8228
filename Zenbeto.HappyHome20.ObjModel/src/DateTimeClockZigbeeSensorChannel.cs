/*
 * Models a Zigbee clock sensor channel with Date and Time state properties, their setters and two
 * actions that set the current date and time. None of these declares a DependantComObjs mapping.
 * ToActuator derives a virtual Zigbee actuator channel from this sensor.
 */
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using Zenbeto.HappyHome20.Attributes;


namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class DateTimeClockZigbeeSensorChannel :
        ZigbeeSensorChannel,
        IDateSensor, ITimeSensor
    {
        #region ActuationModes

        [ActuationMode(ActuationModes.Date)]
        [Loggable]
        [Settable]
        public IStateProperty<KnxDate> Date { get; protected set; }

        [ActuationMode(ActuationModes.Time)]
        [Loggable]
        [Settable]
        public IStateProperty<KnxTime> Time { get; protected set; }

        #endregion

        #region Actions

        [ActuationMode(ActuationModes.Date)]
        [Actionable]
        [AssociatedProperty(nameof(Date))]
        public virtual void SetDate(KnxDate d) { }

        [ActuationMode(ActuationModes.Time)]
        [Actionable]
        [AssociatedProperty(nameof(Time))]
        public virtual void SetTime(KnxTime t) { }

        /// <summary>
        /// As in the KNX sensor channel, both current-time actions are tagged with the Date mode
        /// only.
        /// </summary>
        [ActuationMode(ActuationModes.Date)]
        [Actionable]
        public virtual void SetDateTimeToCurrent() { }

        [ActuationMode(ActuationModes.Date)]
        [Actionable]
        public virtual void SetDateTimeToCurrentUTC() { }

        #endregion

        public DateTimeClockZigbeeSensorChannel() : base()
        {
            Date = new StateProperty<KnxDate>(this, nameof(Date), SetDate);
            Time = new StateProperty<KnxTime>(this, nameof(Time), SetTime);
        }

        public DateTimeClockZigbeeActuatorChannel ToActuator()
        {
            // Only ActuationModesMap and IsVirtual = true are applied to the new actuator, after
            // its constructor has run. Its Date and Time are the fresh properties that constructor
            // creates.
            return new DateTimeClockZigbeeActuatorChannel()
            {
                ActuationModesMap = ActuationModesMap,
                IsVirtual = true
            };
        }
    }
}
