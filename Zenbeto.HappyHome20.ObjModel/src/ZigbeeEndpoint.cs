/*
 * Endpoint of a Zigbee device holding its profile and device ids, clusters, scenes, group
 * memberships and the function channel it relates to. It can turn itself into a recipient for
 * addressing one attribute.
 */
using Zenbeto.HappyHome20.Attributes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    public class ZigbeeEndpoint
    {
        public ZigbeeHADevice ContainingDevice;
        public byte Id;
        public ushort ProfileId;
        public ushort DeviceId;
        public FunctionChannel RelatedFunctionChannel;

        [MainLocation]
        public List<ZigbeeCluster> Clusters;

        public List<ZigbeeScene> Scenes;

        [MainLocation]
        public List<ZigbeeGroup> GroupMembership;

        /// <summary>
        /// Builds a non-group recipient from this endpoint's id and the owning device's short
        /// address, so ContainingDevice must be set. mfgCode defaults to 0.
        /// </summary>
        public ZigbeeRecipient ToRecipient(UInt16 clusterId, UInt16 attributeId, UInt16 mfgCode = 0)
        {
            return new ZigbeeRecipient
            {
                IsGroup = false,
                Endpoint = Id,
                ShortAddress = ContainingDevice.Address.Short,
                ClusterId = clusterId,
                AttributeId = attributeId,
                MfgCode = mfgCode
            };
        }

        /// <summary>
        /// With a null ContainingDevice, the address parts print empty instead of throwing.
        /// </summary>
        public override string ToString()
        {
            return $"0x{Id:X2}: ProfileId: 0x{ProfileId:X4}, DeviceId: 0x{DeviceId:X4}, " +
                   $"zep.ContainingDevice.Address.Short: {ContainingDevice?.Address.Short}, " +
                   $"zep.ContainingDevice.Address.IEEE {ContainingDevice?.Address.IEEE}";
        }
    }
}
