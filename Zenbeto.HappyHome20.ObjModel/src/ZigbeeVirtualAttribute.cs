/*
 * Value key naming an attribute by endpoint, cluster, direction, attribute id and manufacturer
 * code. It is kept out of JSON.
 */
using Zenbeto.HappyHome20.Attributes;
using System;

namespace Zenbeto.HappyHome20.ObjModel
{
    [ExcludeFromJson]
    public struct ZigbeeVirtualAttribute
    {
        public byte Endpoint;
        public UInt16 Cluster;
        public ClusterDirection Direction;
        public UInt16 AttributeId;
        public UInt16 MfgCode;

        /// <summary>
        /// Manufacturer code defaults to 0 and direction to Server, so callers often pass only
        /// endpoint, cluster and attribute.
        /// </summary>
        public ZigbeeVirtualAttribute(byte ep, UInt16 clu, UInt16 attrId, UInt16 mfgCode = 0, ClusterDirection dir = ClusterDirection.Server)
        {
            Endpoint = ep;
            Cluster = clu;
            AttributeId = attrId;
            MfgCode = mfgCode;
            Direction = dir;
        }
    }
}
