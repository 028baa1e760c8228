namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Describes the Heat - Cool state encoding. Note: IN ALL OTHER CONTEXT THE ORDER IS InverseOnTrueOff, DirectOnTrueOff, InverseOffTrueOn, and DirectOffTrueOn
    /// directly inspired to https://www.knx.org/releases/documents/Download/KNX-EN/PDF/7.2.7+CHF+-+Code+of+Prominent+Use/KNX+Basic+item+DPT+list_v18.pdf#_OPENTOPIC_TOC_PROCESSING_d92is0c2c2a1cba-4953-4a54-9f59-11fb5bf587f1__section_idm4636181292056512031957672177
    /// </summary>
    public enum CoolHeatMode
    {
        Cool = 0x00,
        Heat = 0x01
    }
}
