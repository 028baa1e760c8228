/*
 * Platform contract returning the app's identifier and version as strings.
 */
namespace JalnoVel.Helpers
{
    public interface IAppInfo
    {
        string AppId();

        string AppVersion();
    }
}
