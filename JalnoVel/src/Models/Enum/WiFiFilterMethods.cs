using System;
namespace JalnoVel.Models.Enum
{
    /// <summary>
    /// Wi fi filter methods.
    /// </summary>
    public static class WiFiFilterMethods
    {
        /// <summary>
        /// Determines whether the specified wiFiFilter is filtered on thermo ice.
        /// </summary>
        /// <returns><c>true</c> if is filtered on thermo ice; otherwise, <c>false</c>.</returns>
        /// <param name="wiFiFilter">Wi fi filter.</param>
        public static bool IsFilteredOnThermoIce(WiFiFilter wiFiFilter)
        {
            return wiFiFilter.Equals(WiFiFilter.GwThermoIce);
        }
    }
}
