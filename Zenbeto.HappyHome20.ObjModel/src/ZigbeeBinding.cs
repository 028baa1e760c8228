/*
 * Binding of a Zigbee device that links a local endpoint and cluster to an endpoint on a remote
 * peer.
 */
using System;

namespace Zenbeto.HappyHome20.ObjModel
{
    public class ZigbeeBinding
    {
        public ZigbeeHADevice ContainingDevice;
        public byte LocalEP;
        public ZigbeeAddress RemotePeer;
        public byte RemoteEP;
        public UInt16 ClusterID;
    }
}
