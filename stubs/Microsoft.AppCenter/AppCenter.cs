// Stands in for Microsoft.AppCenter (+ Analytics, Crashes): sends nothing; it records the start call and the errors tracked.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static string AppSecret { get; private set; }
        public static Type[] Services { get; private set; } = new Type[0];

        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            Services = services;
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics { }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        static readonly List<(Exception Error, IDictionary<string, string> Properties)> _errors = new List<(Exception, IDictionary<string, string>)>();

        public static IReadOnlyList<(Exception Error, IDictionary<string, string> Properties)> TrackedErrors
        {
            get { lock (_errors) return _errors.ToArray(); }
        }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            lock (_errors) _errors.Add((exception, properties));
        }
    }
}
