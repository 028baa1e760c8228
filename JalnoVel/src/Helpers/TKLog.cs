/*
 * Writes debug messages through the platform ILogHelper, prefixed with the managed thread id. The
 * format is filled by string.Format, so literal braces must be doubled, and a placeholder without
 * a matching argument throws FormatException.
 */
using System.Threading;
using Xamarin.Forms;

namespace JalnoVel.Helpers
{
    public class TKLog
    {
        public  static void Log(string format, params object[] args)
        {
                // The id is right-aligned to width 4; for example, thread 7 gives "MTID:   7 - ".
                string prefix = string.Format("MTID:{0,4} - ", Thread.CurrentThread.ManagedThreadId);
                DependencyService.Get<ILogHelper>().Debug(prefix + string.Format(format, args));
        }

        /// <summary>
        /// Fixed-arity overloads avoid allocating a params array for the common one- and
        /// two-argument calls.
        /// </summary>
        public static void Log(string format, object arg )
        {
            string prefix = string.Format("MTID:{0,4} - ", Thread.CurrentThread.ManagedThreadId);
            DependencyService.Get<ILogHelper>().Debug(prefix + string.Format(format, arg));
        }

        public static void Log(string format, object arg1, object arg2)
        {
            string prefix = string.Format("MTID:{0,4} - ", Thread.CurrentThread.ManagedThreadId);
            DependencyService.Get<ILogHelper>().Debug(prefix + string.Format(format, arg1, arg2));
        }
    }
}
