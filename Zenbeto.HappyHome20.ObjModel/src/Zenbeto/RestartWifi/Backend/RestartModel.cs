/*
 * Byte enum of device models: codes run 0 to 10, then jump to 21 to 26. Casting a byte from 11 to
 * 20 yields an unnamed enum value.
 */
namespace Zenbeto.RestartWifi.Backend
{
    // This corresponds to RestartModel in the connector
    public enum RestartModel : byte
    {
        NONE = 0,
        ATR_NORMAL = 1,
        ATR_PRO_30MA = 2,
        ATR_PRO_300MA = 3,
        AT = 4,
        RD_PRO_30MA = 5,
        RD_PRO_300MA = 6,
        RM_PRO_30MA = 7,
        RM_PRO_300MA = 8,
        RM_TOP_30MA = 9,
        RM_TOP_300MA = 10,
        MODEL_RD_NORMAL = 21,
        MODEL_RD_PRO_30MA = 22,
        MODEL_RD_PRO_300MA = 23,
        MODEL_RM_NORMAL = 24,
        MODEL_RM_PRO_30MA = 25,
        MODEL_RM_PRO_300MA = 26
    }

}
