/*
 * Byte enum with members numbered 0 to 12 in sequence and Undefined at 255, the byte maximum. That
 * leaves 13 to 254 without a name.
 */
namespace Zenbeto.RestartWifi.Backend
{
    // An abstract classification that describe the Restart behaviour
    public enum RestartLogicalState : byte
    {
        RearmDisabled = 0,
        RearmEnabled = 1,
        Restarting = 2,
        LowInsulationBlock = 3,
        LowInsulationWait = 4,
        ConsecutiveBreakBlock = 5,
        CtoCtoBlock = 6,
        RMTopMaxAttempsBlock = 7,
        LowLevelBlock = 8,
        AutotestDone = 9,
        EngineAnomaliy = 10,
        NotResettableAutotestFault = 11,
        ResettableAutotestFault = 12,
        Undefined = 255,
    }



}
