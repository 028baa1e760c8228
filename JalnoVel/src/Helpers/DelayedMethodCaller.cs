/*
 * Debounce: CallMethod runs the action on the main thread once the delay has passed without
 * another call; each new call within the delay replaces the pending one.
 */
using System;
using Xamarin.Forms;

namespace JalnoVel.Helpers
{
    public class DelayedMethodCaller
    {
        private readonly int _delay;
        private int _callCount;

        public DelayedMethodCaller(int delay)
        {
            _delay = delay;
        }

        public void CallMethod(Action action)
        {
            var call = ++_callCount;
            Device.StartTimer(TimeSpan.FromMilliseconds(_delay), () =>
            {
                if (call == _callCount)
                {
                    action();
                }
                return false;
            });
        }
    }
}
