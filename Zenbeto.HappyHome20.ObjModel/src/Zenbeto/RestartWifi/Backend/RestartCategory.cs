/*
 * Json.NET reads and writes these values by name through StringEnumConverter, so renaming a member
 * changes the JSON it produces and accepts.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Zenbeto.RestartWifi.Backend
{
    // This is returned by GetAnomaliHistoryResponse
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum RestartCategory : byte
    {
        RestartAutotest = 0,

        Autotest = 1,

        Restart = 2
    }
}
