using Zenbeto.HappyHome20.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;

namespace Zenbeto.HappyHome20.ObjModel
{
    [JsonConvertible]
    public struct KnxDate
    {
        public int Day;
        public int Month;
        public int Year;

        public static KnxDate Current {
            get
            {
                var now = DateTime.Now;
                return new KnxDate()
                {
                    Year = now.Year,
                    Month = now.Month,
                    Day = now.Day
                };
            }
        }
        
        public static KnxDate UTCCurrent {
            get
            {
                var now = DateTime.UtcNow;
                return new KnxDate()
                {
                    Year = now.Year,
                    Month = now.Month,
                    Day = now.Day
                };
            }
        }


        public static readonly JsonSerializerSettings CamelCasizer = new JsonSerializerSettings() { ContractResolver = new CamelCasePropertyNamesContractResolver() };

        
        public override string ToString() => JsonConvert.SerializeObject(this, CamelCasizer);
        public static KnxDate FromString(string s) => JsonConvert.DeserializeObject<KnxDate>(s, CamelCasizer);

        /// <summary>
        /// Math.Abs makes a negative input decode like its positive value, and the cast drops any
        /// fraction. Day is read from the low 5 bits, Month from 4 bits starting at bit 8, and Year
        /// from bit 16 upward with no mask.
        /// </summary>
        public static KnxDate FromDouble(double d)
        {
            var dInt = (int)Math.Abs(d);
            return new KnxDate()
            {
                Year =  dInt >> 16,
                Month = (dInt >> 8) & 0b1111,
                Day =   dInt & 0b11111
            };
        }
        public double ToDouble()
        {
            // Day and Month each get a full byte here, which is wider than the masks FromDouble
            // applies when reading them back.
            return Day | (Month << 8) | (Year << 16);
        }

    }
    [JsonConvertible]
    public struct KnxTime
    {
        /// <summary>
        /// Taken from DateTime.DayOfWeek, so Sunday is 0.
        /// </summary>
        public int DayOfWeek;
        public int Hour; //ora (0-23)
        public int Minute; //minuto (0-59)
        public int Second; //Second(0-59)


        public static KnxTime Current {
            get
            {
                var now = DateTime.Now;
                return new KnxTime()
                {
                    DayOfWeek = (int)now.DayOfWeek,
                    Hour = now.Hour,
                    Minute = now.Minute,
                    Second = now.Second
                };
            }
        }
        public static KnxTime UTCCurrent
        {
            get
            {
                var now = DateTime.UtcNow;
                return new KnxTime()
                {
                    DayOfWeek = (int)now.DayOfWeek,
                    Hour = now.Hour,
                    Minute = now.Minute,
                    Second = now.Second
                };
            }
        }

        public static readonly JsonSerializerSettings CamelCasizer = new JsonSerializerSettings() { ContractResolver = new CamelCasePropertyNamesContractResolver() };

        public override string ToString() => JsonConvert.SerializeObject(this, CamelCasizer);
        public static KnxTime FromString(string s) => JsonConvert.DeserializeObject<KnxTime>(s, CamelCasizer);
        /// <summary>
        /// Hour is read with a 5-bit mask, Minute and Second with 6-bit masks, and DayOfWeek from
        /// bit 24 upward with no mask.
        /// </summary>
        public static KnxTime FromDouble(double d) 
        {
            var dInt = (int)Math.Abs(d);
            return new KnxTime()
            {
                Hour = (dInt >> 16) & 0b11111,
                Minute = (dInt >> 8) & 0b111111,
                Second = dInt & 0b111111,
                DayOfWeek = dInt >> 24
            };
        }
        public double ToDouble()
        {
            // Example: DayOfWeek 2, Hour 13, Minute 45 and Second 30 give 30 + 45*256 + 13*65536 +
            // 2*16777216 = 34417950.
            return Second | (Minute << 8) | (Hour << 16) | (DayOfWeek << 24);
        }
    }
}
