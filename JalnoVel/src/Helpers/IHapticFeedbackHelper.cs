/*
 * Platform contract with one call that triggers haptic feedback on the device.
 */
namespace JalnoVel.Helpers
{
    public interface IHapticFeedbackHelper
    {
        void TriggerHapticFeedback();
    }
}
