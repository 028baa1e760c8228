namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Describes the HVAC mode as done in 20.102 and Appendix B of https://www.knx.org/wAssets/docs/downloads/Products/Product-categories/Channel-Coupling-modules/KNX-GDA-KNX-controller/Application-Notes-DPT-SpecificInformation-for-GD-KNX-Controller-and-GD-KNX-Controller-Plus.pdf
    /// and more in detail in KNX-GDA-Application-Notes-DPT-specific-information-for-GD-KNX-Controller-and-GD-KNX-Controller-Plus-20191024-v1_0_00-AM.ag.pdf
    /// </summary>
    public enum HvacMode
    {
        Auto = 0x00,
        Comfort = 0x01,
        Precomfort = 0x02,
        Eco = 0x03,
        Off = 0x04,
        Manual = 0x05
    }
}
