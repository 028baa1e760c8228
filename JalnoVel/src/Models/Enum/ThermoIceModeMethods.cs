namespace JalnoVel.Models.Enum
{
    using Zenbeto.HappyHome20.ObjModel;

    /// <summary>
    /// Thermo ice mode methods.
    /// </summary>
    public static class ThermoIceModeMethods
    {
        /// <summary>
        /// Gets the type of the mode image source for thermo ice mode.
        /// </summary>
        /// <param name="thermoIceMode">Thermo ice mode.</param>
        public static string GetModeImageSource(this ThermoIceMode thermoIceMode)
        {
            switch (thermoIceMode)
            {
                case ThermoIceMode.Auto:
                    return "mode_auto";
                case ThermoIceMode.Manual:
                    return "mode_manual";
                case ThermoIceMode.Comfort:
                    return "mode_comfort";
                case ThermoIceMode.Precomfort:
                    return "mode_precomfort";
                case ThermoIceMode.Economy:
                    return "mode_economy";
                case ThermoIceMode.Off:
                    return "mode_off";
            }

            return "";
        }

        /// <summary>
        /// Mocks the get alpha.
        /// </summary>
        /// <returns>The get alpha.</returns>
        /// <param name="thermoIceMode">Thermo ice mode.</param>
        public static float MockGetAlpha(this ThermoIceMode thermoIceMode)
        {
            switch (thermoIceMode)
            {
                case ThermoIceMode.Comfort:
                    return 0.8f;
                case ThermoIceMode.Precomfort:
                    return 0.4f;
                case ThermoIceMode.Economy:
                    return 0.2f;
                case ThermoIceMode.Off:
                    return 0f;
            }

            return 0f;
        }

        /// <summary>
        /// Froms the type of the hvac mode to mode.
        /// </summary>
        /// <returns>The hvac mode to mode.</returns>
        /// <param name="hvacMode">Hvac mode.</param>
        public static ThermoIceMode FromHvacMode(this HvacMode hvacMode)
        {
            switch (hvacMode)
            {
                case HvacMode.Auto:
                    return ThermoIceMode.Auto;
                case HvacMode.Comfort:
                    return ThermoIceMode.Comfort;
                case HvacMode.Precomfort:
                    return ThermoIceMode.Precomfort;
                case HvacMode.Eco:
                    return ThermoIceMode.Economy;
                case HvacMode.Off:
                    return ThermoIceMode.Off;
            }

            return ThermoIceMode.Off;
        }

        /// <summary>
        /// Toes the type of the hvac mode.
        /// </summary>
        /// <returns>The hvac mode.</returns>
        /// <param name="thermoIceMode">Thermo ice mode.</param>
        public static HvacMode ToHvacMode(this ThermoIceMode thermoIceMode)
        {
            switch (thermoIceMode)
            {
                case ThermoIceMode.Auto:
                    return HvacMode.Auto;
                case ThermoIceMode.Comfort:
                    return HvacMode.Comfort;
                case ThermoIceMode.Precomfort:
                    return HvacMode.Precomfort;
                case ThermoIceMode.Economy:
                    return HvacMode.Eco;
                case ThermoIceMode.Off:
                    return HvacMode.Off;
            }

            return HvacMode.Off;
        }
    }
}
