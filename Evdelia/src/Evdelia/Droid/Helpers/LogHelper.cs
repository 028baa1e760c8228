/*
 * The Android log behind the shared code's TKLog. Each severity goes to the matching Android Log
 * call, all under one tag.
 */
using Android.Util;
using JalnoVel.Helpers;

[assembly: Xamarin.Forms.Dependency(typeof(Evdelia.Droid.Helpers.LogHelper))]
namespace Evdelia.Droid.Helpers
{
    public class LogHelper : ILogHelper
    {
        private const string Tag = "JalnoVel";

        public void Verbose(string message)
        {
            Log.Verbose(Tag, message);
        }

        public void Info(string message)
        {
            Log.Info(Tag, message);
        }

        public void Debug(string message)
        {
            Log.Debug(Tag, message);
        }

        public void Error(string message)
        {
            Log.Error(Tag, message);
        }

        public void Warn(string message)
        {
            Log.Warn(Tag, message);
        }
    }
}
