/*
 * Platform contract giving the display scale factor and whether the screen is small.
 */
using JalnoVel.Pages;

namespace JalnoVel.Helpers
{
    public interface IDisplayHelper
    {
        float GetScaleFactor();

        bool IsSmallDisplay();
    }
}
