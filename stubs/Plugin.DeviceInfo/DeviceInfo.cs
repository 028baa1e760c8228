// Stands in for Xam.Plugin.DeviceInfo: the stand-in device's idiom, maker and model (the maker and model are the
// environment variables JV_DEVICE_MANUFACTURER and JV_DEVICE_MODEL, else "Generic" and the host name).
using System;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Idiom { Unknown, Phone }
}

namespace Plugin.DeviceInfo
{
    public class DeviceInfoImplementation
    {
        public Idiom Idiom { get; } = Idiom.Phone;
        public string Manufacturer { get; } = Environment.GetEnvironmentVariable("JV_DEVICE_MANUFACTURER") ?? "Generic";
        public string Model { get; } = Environment.GetEnvironmentVariable("JV_DEVICE_MODEL") ?? Environment.MachineName;
    }

    public static class CrossDeviceInfo
    {
        public static DeviceInfoImplementation Current { get; } = new DeviceInfoImplementation();
    }
}
