/*
 * Json.NET shapes for a country list in which each country carries its provinces; the outer class
 * only groups the nested Country and Province types.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JalnoVel.Models
{
    public class CountryProvince
    {
        public CountryProvince()
        {
        }

        public class Country
        {
            [JsonProperty("value")]
            public string Value { get; set; }

            /// <summary>
            /// Key styles differ: "data-country" here, but "dataProvince" in Province.
            /// </summary>
            [JsonProperty("data-country")]
            public string DataCountry { get; set; }

            [JsonProperty("text")]
            public string Text { get; set; }

            /// <summary>
            /// The JSON key is the singular "province", yet it holds the whole province list.
            /// </summary>
            [JsonProperty("province")]
            public List<Province> Provinces { get; set; }
        }

        public class Province
        {
            [JsonProperty("dataProvince")]
            public string DataProvince { get; set; }

            [JsonProperty("text")]
            public string Text { get; set; }

            [JsonProperty("value")]
            public string Value { get; set; }
        }
    }
}
