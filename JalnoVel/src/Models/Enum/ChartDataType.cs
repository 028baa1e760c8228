/*
 * Which data series a chart shows: none, temperature, humidity or ignitions.
 */
namespace JalnoVel.Models.Enum
{
    public enum ChartDataType
    {
        None,
        Temperature,
        Humidity,
        Ignitions
    }
}
