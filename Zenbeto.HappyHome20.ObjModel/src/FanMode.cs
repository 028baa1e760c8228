/*
 * Fan stage selection with explicit values: Auto is 0, Fan1 to Fan3 match their numbers 1 to 3,
 * and Off is 4.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    // this is inspired to https://www.knx.org/wAssets/docs/downloads/Products/Product-categories/Channel-Coupling-modules/KNX-GDA-KNX-controller/Application-Notes-DPT-SpecificInformation-for-GD-KNX-Controller-and-GD-KNX-Controller-Plus.pdf
    // 13.010 SCP_FanStage
    public enum FanMode
    {
        Auto = 0,
        Fan1 = 1,
        Fan2 = 2,
        Fan3 = 3,
        Off = 4
    }
}
