namespace Zenbeto.HappyHome20.ObjModel
{
    public enum ZigbeeDeviceCapabilities
    {
        FFD, // Full Function Device
        RFD  // Receive only or end device
    }
}
