/*
 * Reporting settings of one Zigbee attribute: minimum and maximum period, a threshold value and a
 * link back to the attribute.
 */
using System;

namespace Zenbeto.HappyHome20.ObjModel
{
    public class ReportAttributeConfig
    {
        public ZigbeeAttribute ContainingAttribute;
        public UInt16 MinPeriod;
        public UInt16 MaxPeriod;
        public object Threshold;
    }
}
