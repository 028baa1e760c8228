namespace Zenbeto.HappyHome20.ObjModel
{
    // 20.102
    //Auto 00b, Manual 01b, OFF 10b, Undefined 11b
    public enum SetpointMode
    {
        Auto = 0x00,
        Manual = 0x01,
        Off = 0x02
    }
}
