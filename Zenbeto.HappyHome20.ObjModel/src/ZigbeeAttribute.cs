/*
 * One attribute of a Zigbee cluster: id, manufacturer code, name, type code and current value. It
 * also carries setting and reportable flags and its own reporting configuration.
 */
using Zenbeto.HappyHome20.Attributes;
using Newtonsoft.Json;
using System;

namespace Zenbeto.HappyHome20.ObjModel
{
    public class ZigbeeAttribute
    {
        public ZigbeeCluster ContainingCluster;
        public UInt16 Id;
        public UInt16 MfgCode;
        public string Name;
        public UInt16 Type;
        public Object Value;
        public bool IsSetting;
        public bool IsReportable;

        [MainLocation]
        public ReportAttributeConfig ReportingConfig;
    }
}
