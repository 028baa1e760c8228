namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Observe that the thermoregulation algorithm shall be internal to the function block, and in the exact place where the SetEffectiveTemperature() is applied
    /// </summary>
    public enum HumidityAlgorithm
    {
        Disabled,
        OnOffHysteresis = 1
    }
}
