/*
 * Platform logging contract with one method for each severity level, each taking a plain message
 * string.
 */
namespace JalnoVel.Helpers
{
    public interface ILogHelper
    {
        void Verbose(string message);

        void Info(string message);

        void Debug(string message);

        void Error(string message);

        void Warn(string message);
    }
}
