/*
 * Models a KNX actuator channel whose allowed actuation modes are exactly the keys of a map from
 * modes to group address lists. Incoming KNX group writes reach it through an overridable hook.
 * Three queries walk every binding group of the channel's hub and return the non-KNX sensors that
 * have a target pointing at this channel. They differ only in how the sensor-side and
 * actuator-side modes must match.
 */
using Zenbeto.HappyHome20.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenbeto.HappyHome20.ObjModel
{
    [MemberForClassNamePrefix("ImplementedFunction")]
    [DomoticBus("KNX")]
    public class KNXActuatorChannel : ActuatorChannel, IImplementsKNXActuationModes, IInvokableOnKNXGroupWriteTelegramReceived
    {
        
        /// <summary>
        /// Adding or removing a key here changes AllowedActuationModes directly, since that
        /// property reads the live key collection.
        /// </summary>
        public virtual Dictionary<ActuationModes, List<GroupAddressInfo>> ActuationModesMap { get; internal set; } =
            new Dictionary<ActuationModes, List<GroupAddressInfo>>();


        public override IEnumerable<ActuationModes> AllowedActuationModes { get => ActuationModesMap.Keys; }

        protected Dictionary<string, WhenWhat> RecvRepo = new Dictionary<string, WhenWhat>();

        
        /// <summary>
        /// Empty here; subclasses override it to react to a received telegram.
        /// </summary>
        public virtual void OnKNXGroupWriteTelegramReceived(ChannelProperty cp, GroupAddressInfo gi, byte[] telegram, bool isGroupWrite)
        {
        }

        [ExcludeFromJson]
        public IEnumerable<SensorChannel> BoundSensors(Func<ActuationModes, ActuationModes, bool> amPredicate)
        {
            // Distinct drops a sensor that is listed in several binding groups. The predicate
            // receives the target's ActuationMode first and its ActuatorActuationMode second.
            return ContainingDevice.ContainingHub.BindingGroups.SelectMany(x => x.Sensors).Distinct().Where(x => !(x.ContainingDevice is KNXDevice) && x.Targets.Any(y => amPredicate(y.ActuationMode, y.ActuatorActuationMode) && y.Actuator == this));
        }
        [ExcludeFromJson]
        public IEnumerable<SensorChannel> BoundSensors(ActuationModes am)
        {
            // Matches only targets whose two modes both equal am.
            return ContainingDevice.ContainingHub.BindingGroups.SelectMany(x => x.Sensors).Distinct().Where(x => !(x.ContainingDevice is KNXDevice) && x.Targets.Any(y => y.ActuationMode == am && y.ActuationMode == y.ActuatorActuationMode && y.Actuator == this));
        }


        [ExcludeFromJson]
        public IEnumerable<SensorChannel> BoundSensorsForSourceAM(ActuationModes am)
        {
            // Only the target's ActuationMode must equal am; its ActuatorActuationMode may differ.
            return ContainingDevice.ContainingHub.BindingGroups.SelectMany(x => x.Sensors).Distinct().Where(x => !(x.ContainingDevice is KNXDevice) && x.Targets.Any(y => y.ActuationMode == am && y.Actuator == this));
        }

    }
}
