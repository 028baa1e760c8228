/*
 * Zigbee sensor channel. Its allowed actuation modes are the keys of ActuationModesMap, and
 * VirtualAttributes holds typed contents keyed by attribute identity. Property reads run through
 * ReadAttributesActions, which Dispose cleans up. The receive hooks are empty virtual methods.
 */
using Zenbeto.HappyHome20.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenbeto.HappyHome20.ObjModel
{
    [MemberForClassNamePrefix("ImplementedFunction")]
    [DomoticBus("Zigbee")]
    public class ZigbeeSensorChannel : SensorChannel, IImplementsZigbeeActuationModes, IInvokableOnZCLPacketReceived, IDefinesPeriodicReadActions, IDisposable
    {
        [ExcludeFromJson]
        public Dictionary<ZigbeeVirtualAttribute, ZigbeeVirtualAttributeContent> VirtualAttributes = new Dictionary<ZigbeeVirtualAttribute, ZigbeeVirtualAttributeContent>();

        public override IEnumerable<ActuationModes> AllowedActuationModes
        {
            get
            {
                return ActuationModesMap.Keys;
            }
        }

        public virtual Dictionary<ActuationModes, ZigbeeEndpoint> ActuationModesMap { get; set; } = new Dictionary<ActuationModes, ZigbeeEndpoint>();

        protected Dictionary<ZigbeeRecipient, WhenWhat> RecvRepo = new Dictionary<ZigbeeRecipient, WhenWhat>();

        [ExcludeFromJson]
        public List<ReadAction> ReadAttributesActions { get; private set; } = new List<ReadAction>();

        public virtual void OnAttributeReportReceived(ChannelProperty cp, ZigbeeRecipient dest, object value) { }
        /// <summary>
        /// Returns false here, so a subclass must override it to handle any command.
        /// </summary>
        public virtual bool OnCommandReceived(byte seqno, ushort clusterId, bool serverToClient, ushort mfgCode, byte command, params byte[] parameters) { return false; }

        public virtual void Dispose()
        {
            // Disposes each action's timer when present.
            ReadAttributesActions.ForEach(x => x.ReadTimer?.Dispose());
        }

        protected override void ScheduleRead(string propName)
        {
            // An action matches when propName is one of the comma- or colon-separated tokens of
            // its Description. A null Description never matches.
            foreach (var rda in ReadAttributesActions
                .Where(x => x.Description?.Split(new char[] { ',', ':' })?.
                            Contains(propName) ?? false))
            {
                rda.BackgroundExecute();
            }
        }
    }
}
