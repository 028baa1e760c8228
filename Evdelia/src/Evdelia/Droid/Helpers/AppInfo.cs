/*
 * The app's package name and the version name from its package information.
 */
using Android.App;
using Android.Content.PM;
using JalnoVel.Helpers;

[assembly: Xamarin.Forms.Dependency(typeof(Evdelia.Droid.Helpers.AppInfo))]
namespace Evdelia.Droid.Helpers
{
    public class AppInfo : IAppInfo
    {
        public string AppId()
        {
            return Application.Context.PackageName;
        }

        public string AppVersion()
        {
            var context = Application.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }
    }
}
