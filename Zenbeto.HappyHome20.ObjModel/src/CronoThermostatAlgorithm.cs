namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// The thermoregulation algorithm shall be internal to the function block and applied as part of the SetEffectiveSetpoint() method
    /// </summary>
    public enum CronoThermostatAlgorithm
    {
        Disabled = 0,
        OnOffHysteresis = 1,
        PiPwm = 2,
        FanCoil = 3
    }
}
