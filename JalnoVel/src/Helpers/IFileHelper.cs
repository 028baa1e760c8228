/*
 * Platform contract that reads a named external-storage file and returns a string.
 */
namespace JalnoVel.Helpers
{
    public interface IFileHelper
    {
        string ReadExternalStorageFile(string fileName);
    }
}
