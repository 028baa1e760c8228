// Stands in for Mono.Android's Android.Runtime (JNI handles, generated-enum marker, the .NET-object wrapper) and
// Android.OS (Bundle, Build, binders, and the main Looper: the main thread's message queue with its timers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    /// <summary>Wraps a .NET object handed to Java; Instance gives it back.</summary>
    public class JavaObject : Java.Lang.Object
    {
        public JavaObject(object inst) { Instance = inst; }
        public object Instance { get; }
    }

    public static class JNIEnv
    {
        // No JVM here: the stand-in reports an SDK above 28, so 002 never takes its JNI path.
        public static IntPtr FindClass(Type type) => throw new NotSupportedException("no JVM in the stand-in");
        public static IntPtr GetFieldID(IntPtr jclass, string name, string sig) => throw new NotSupportedException("no JVM in the stand-in");
        public static void SetField(IntPtr jobject, IntPtr jfieldID, int val) => throw new NotSupportedException("no JVM in the stand-in");
        public static void DeleteGlobalRef(IntPtr jobject) => throw new NotSupportedException("no JVM in the stand-in");
    }

    public static class Extensions
    {
        public static IEnumerable ToEnumerable(this Java.Lang.IIterable source) => source.Cast<object>();
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public enum BuildVersionCodes { M = 23, O = 26, P = 28, Q = 29, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The Android version the stand-in device reports.</summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Tiramisu;
        }
    }

    public interface IBinder { }

    public class Binder : Java.Lang.Object, IBinder { }

    /// <summary>
    /// The main thread's message queue. PrepareMainLooper binds it to the calling thread and installs a
    /// SynchronizationContext there, so awaits on the main thread come back through the queue. Nothing runs until the
    /// queue is pumped: Loop() (until Quit), or RunPending / RunFor / RunUntil (stand-in additions for runners and tests).
    /// </summary>
    public sealed class Looper
    {
        static Looper _main;
        readonly object _lock = new object();
        readonly List<(DateTime due, long seq, Action action)> _queue = new List<(DateTime, long, Action)>();
        long _seq;
        bool _quit;

        public static Looper MainLooper => LazyInitializer.EnsureInitialized(ref _main, () => new Looper());
        public Thread Thread { get; private set; }

        /// <summary>Raised on the main thread after each batch of messages ran (the Forms platform checks the shown page here).</summary>
        internal event Action Idle;

        public static void PrepareMainLooper()
        {
            MainLooper.Thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(MainLooper));
        }

        public static Looper MyLooper() => MainLooper.Thread == Thread.CurrentThread ? MainLooper : null;

        internal bool IsCurrentThread => Thread == null || Thread == Thread.CurrentThread;

        internal void Post(Action action, TimeSpan delay)
        {
            lock (_lock)
            {
                _queue.Add((DateTime.UtcNow + delay, _seq++, action));
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary>Runs every message that is due now, in order (also those they post with no delay). Returns whether any ran.</summary>
        public bool RunPending()
        {
            bool any = false;
            while (true)
            {
                Action next = null;
                lock (_lock)
                {
                    var now = DateTime.UtcNow;
                    var due = _queue.Where(m => m.due <= now).OrderBy(m => m.due).ThenBy(m => m.seq).Take(1).ToList();
                    if (due.Count == 1)
                    {
                        _queue.Remove(due[0]);
                        next = due[0].action;
                    }
                }
                if (next == null)
                    break;
                any = true;
                next();
            }
            Idle?.Invoke();
            return any;
        }

        /// <summary>Pumps the queue until the condition holds (checked after each batch) or the timeout passes.</summary>
        public bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (true)
            {
                RunPending();
                if (condition())
                    return true;
                if (_quit || DateTime.UtcNow >= end)
                    return false;
                WaitForWork(end);
            }
        }

        /// <summary>Pumps the queue for the given time.</summary>
        public void RunFor(TimeSpan time) => RunUntil(() => false, time);

        /// <summary>Pumps the queue until Quit is called.</summary>
        public static void Loop()
        {
            while (!MainLooper._quit)
                MainLooper.RunUntil(() => MainLooper._quit, TimeSpan.FromSeconds(1));
        }

        public void Quit()
        {
            lock (_lock)
            {
                _quit = true;
                Monitor.PulseAll(_lock);
            }
        }

        void WaitForWork(DateTime end)
        {
            lock (_lock)
            {
                var wake = _queue.Count == 0 ? end : new DateTime(Math.Min(end.Ticks, _queue.Min(m => m.due).Ticks), DateTimeKind.Utc);
                var wait = wake - DateTime.UtcNow;
                if (wait > TimeSpan.Zero && !_quit)
                    Monitor.Wait(_lock, wait > TimeSpan.FromMilliseconds(50) ? TimeSpan.FromMilliseconds(50) : wait);
            }
        }
    }

    sealed class LooperSynchronizationContext : SynchronizationContext
    {
        readonly Looper _looper;
        public LooperSynchronizationContext(Looper looper) { _looper = looper; }
        public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state), TimeSpan.Zero);
        public override SynchronizationContext CreateCopy() => this;
    }
}
