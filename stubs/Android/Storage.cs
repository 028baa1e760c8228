// Stands in for Mono.Android's Android.OS.Environment and Java.IO.File: the device's external-storage folder (where
// customparams.json lies). Environment.ExternalStorageFolder is the stand-in device setting; unset, it is the
// current directory.
namespace Android.OS
{
    public static class Environment
    {
        /// <summary>Stand-in device setting: the folder of the external storage.</summary>
        public static string ExternalStorageFolder { get; set; }

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(ExternalStorageFolder ?? System.Environment.CurrentDirectory);
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }
        public string AbsolutePath { get; }
    }
}
