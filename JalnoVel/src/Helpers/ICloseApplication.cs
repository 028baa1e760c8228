/*
 * Platform contract with one call that closes the running application.
 */
namespace JalnoVel.Helpers
{
    public interface ICloseApplication
    {
        /// <summary>
        /// Close the application, to ge used just in iOS platform
        /// </summary>
        void closeApplication();
    }
}
