/*
 * Zigbee actuator channel. Its allowed actuation modes are the keys of ActuationModesMap, and each
 * key maps to the endpoint that serves it. The three BoundSensors queries scan the sensors of
 * every binding group in the hub that owns the containing device. They skip sensors on Zigbee
 * devices and keep those with a target pointing at this channel. ScheduleRead runs the read
 * actions tied to a property name, and Dispose releases their timers. The two receive hooks are
 * empty virtual methods here.
 */
using Zenbeto.HappyHome20.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenbeto.HappyHome20.ObjModel
{
    [MemberForClassNamePrefix("ImplementedFunction")]
    [DomoticBus("Zigbee")]
    public class ZigbeeActuatorChannel : ActuatorChannel, IImplementsZigbeeActuationModes, IInvokableOnZCLPacketReceived, IDefinesPeriodicReadActions, IDisposable
    {
        public override IEnumerable<ActuationModes> AllowedActuationModes
        {
            get
            {
                return ActuationModesMap.Keys;
            }
        }

        public virtual Dictionary<ActuationModes, ZigbeeEndpoint> ActuationModesMap { get; set; } = new Dictionary<ActuationModes, ZigbeeEndpoint>();

        protected Dictionary<ZigbeeRecipient, WhenWhat> RecvRepo = new Dictionary<ZigbeeRecipient, WhenWhat>();

        public virtual void OnAttributeReportReceived(ChannelProperty cp, ZigbeeRecipient dest, object value) { }
        /// <summary>
        /// Returns false here, so a subclass must override it to handle any command.
        /// </summary>
        public virtual bool OnCommandReceived(byte seqno, ushort clusterId, bool serverToClient, ushort mfgCode, byte command, params byte[] parameters) { return false; }

        [ExcludeFromJson]
        public IEnumerable<SensorChannel> BoundSensors(Func<ActuationModes, ActuationModes, bool> amPredicate)
        {
            return (from a in ContainingDevice.ContainingHub.BindingGroups.SelectMany(x => x.Sensors).Distinct()
                    where !(a.ContainingDevice is ZigbeeHADevice) && a.Targets.Any(x => amPredicate(x.ActuationMode, x.ActuatorActuationMode) && x.Actuator == this)
                    select a);
        }

        [ExcludeFromJson]
        public IEnumerable<SensorChannel> BoundSensors(ActuationModes am)
        {
            return (from a in ContainingDevice.ContainingHub.BindingGroups.SelectMany(x => x.Sensors).Distinct()
                    where !(a.ContainingDevice is ZigbeeHADevice) && a.Targets.Any(x => x.ActuationMode == am && x.ActuationMode == x.ActuatorActuationMode && x.Actuator == this)
                    select a);
        }

        [ExcludeFromJson]
        public IEnumerable<SensorChannel> BoundSensorsForSourceAM(ActuationModes am)
        {
            return (from a in ContainingDevice.ContainingHub.BindingGroups.SelectMany(x => x.Sensors).Distinct()
                    where !(a.ContainingDevice is ZigbeeHADevice) && a.Targets.Any(x => x.ActuationMode == am && x.Actuator == this)
                    select a);
        }

        [ExcludeFromJson]
        public List<ReadAction> ReadAttributesActions { get; private set; } = new List<ReadAction>();

        public virtual void Dispose()
        {
            // Disposes each action's timer when present. The list itself is left unchanged.
            ReadAttributesActions.ForEach(x => x.ReadTimer?.Dispose());
        }

        protected override void ScheduleRead(string propName)
        {
            // A read action matches when its Description, split on commas and colons, holds
            // propName as a whole token. For example, OnOff,Level matches Level but not Lev. A
            // null Description never matches.
            foreach (var rda in ReadAttributesActions
                .Where(x => x.Description?.Split(new char[] { ',', ':' })?.
                            Contains(propName) ?? false))
            {
                // Every matching action is started, so one property name can trigger several
                // reads.
                rda.BackgroundExecute();
            }
        }
    }
}
