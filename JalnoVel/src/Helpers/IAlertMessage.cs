/*
 * Platform contract for showing a message as a long or short alert.
 */
namespace JalnoVel.Helpers
{
    public interface IAlertMessage
    {
        void LongAlert(string message);
        
        void ShortAlert(string message);
    }
}
