/*
 * Models a KNX clock actuator channel that has a date state and a time state, each linked to a
 * setter action in the same actuation mode. The constructor builds both state properties and
 * passes each one its setter method. Both setters are empty here, so a derived class decides what
 * setting does by overriding SetDate or SetTime.
 */
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using Zenbeto.HappyHome20.Attributes;


namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class DateTimeClockKNXActuatorChannel :
        KNXActuatorChannel,
        IDate, ITime
    {
        #region ActuationModes

        [ActuationMode(ActuationModes.Date)]
        [DependantComObjs(nameof(Date))]
        [Loggable]
        [Settable]
        public IStateProperty<KnxDate> Date { get; protected set; }

        [ActuationMode(ActuationModes.Time)]
        [DependantComObjs("DayTime")]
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

        #endregion

        public DateTimeClockKNXActuatorChannel() : base()
        {
            Date = new StateProperty<KnxDate>(this, nameof(Date), SetDate);
            Time = new StateProperty<KnxTime>(this, nameof(Time), SetTime);
        }
    }
}
