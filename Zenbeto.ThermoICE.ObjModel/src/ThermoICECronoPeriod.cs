using Newtonsoft.Json;

namespace Zenbeto.ThermoICE.ObjModel
{
    public class ThermoICECronoPeriod
    {
        public int H { get; set; } // hour
        public int M { get; set; } // minute
        /// <summary>
        /// Temperature. Handle as an integer and then convert / 10 in the
        /// client code since floating point crash/poorly function is OS
        /// dependant; while integer handling is solid.
        /// </summary>
        [JsonConverter(typeof(FixedPoint1DecimalCborConverter))]
        public object T { get; set; }
    }
}
