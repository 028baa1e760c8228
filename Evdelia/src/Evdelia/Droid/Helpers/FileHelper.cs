/*
 * Reads a file from the root of the external storage, where the settings file customparams.json
 * is placed. A missing file throws FileNotFoundException, which the caller reports as "no
 * configuration file".
 */
using System.IO;
using JalnoVel.Helpers;

[assembly: Xamarin.Forms.Dependency(typeof(Evdelia.Droid.Helpers.FileHelper))]
namespace Evdelia.Droid.Helpers
{
    public class FileHelper : IFileHelper
    {
        public string ReadExternalStorageFile(string fileName)
        {
            var path = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, fileName);
            return File.ReadAllText(path);
        }
    }
}
