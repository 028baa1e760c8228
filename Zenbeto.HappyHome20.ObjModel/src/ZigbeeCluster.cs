/*
 * Zigbee cluster on an endpoint, with id, manufacturer code, name, direction and its attributes.
 */
using Zenbeto.HappyHome20.Attributes;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    public class ZigbeeCluster
    {
        public ZigbeeEndpoint ContainingEndpoint;
        public ushort Id;
        public ushort MfgCode;
        public string Name;
        public ClusterDirection Direction;

        [MainLocation]
        public List<ZigbeeAttribute> Attributes;

        public override string ToString()
        {
            // Prints the id as four hex digits and only the first letter of the direction, e.g.
            // 0x0006: OnOff [S] for a Server cluster.
            return $"0x{Id:X4}: {Name} [{Direction.ToString()[0]}]";
        }
    }
}
