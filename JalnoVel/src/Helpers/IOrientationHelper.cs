/*
 * Platform contract that locks the screen to landscape or to portrait.
 */
namespace JalnoVel.Helpers
{
    public interface IOrientationHelper
    {
        void ForceLandscape();
        void ForcePortrait();
    }
}
