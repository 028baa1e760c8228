// Stands in for EspTouchMultiPlatformLIbrary: the ESPTouch smart-config task and result contracts (each platform implements them).
namespace EspTouchMultiPlatformLIbrary
{
    public interface ISmartConfigTask
    {
        void SetSmartConfigTask(string apSsid, string apBssid, string apPassword);
        ISmartConfigResult executeForResult();
    }

    public interface ISmartConfigResult
    {
        bool isSuc();
        string getInetAddress();
    }
}
