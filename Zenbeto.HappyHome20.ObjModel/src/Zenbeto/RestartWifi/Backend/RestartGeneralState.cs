namespace Zenbeto.RestartWifi.Backend
{
    // This corresponds to RestartGeneralState in the connector
    public enum RestartGeneralState : byte
    {
        Disconnected = 0, // No connection to Restart Wifi
        NoCommunication = 1, // No communication with connected device
        PowerFailure = 2,  // Power Failure
        Fault = 3, // Fault
        FaultNoPower = 4, // Fault + Power Failure (for Restart Top)
        BlockNoPower = 5, // Block + Power Failure (for Restart Top)
        ResetDisabled = 6, // Reset disabled
        ElectricalInstFault = 7, // Installation fault
        Ok = 8, // All ok
        Undefined = 255, // Reserved for values not explicitly specified
    }

}
