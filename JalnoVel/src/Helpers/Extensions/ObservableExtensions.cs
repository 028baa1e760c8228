/*
 * ThrottleFirst: passes an item on, then drops every item that comes within the window after it.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;

namespace JalnoVel.Helpers.Extensions
{
    public static class ObservableExtensions
    {
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan window, IScheduler scheduler = null)
        {
            scheduler = scheduler ?? Scheduler.Default;
            // Defer gives each subscription its own last timestamp, so two subscribers throttle
            // independently of each other.
            return Observable.Defer(() =>
            {
                DateTimeOffset? last = null;
                return source.Where(item =>
                {
                    var now = scheduler.Now;
                    // The window counts from the last item that passed, not from dropped ones.
                    // With a 500 ms window, items at 0, 300 and 600 ms pass at 0 and at 600.
                    if (last.HasValue && now - last.Value < window)
                    {
                        return false;
                    }
                    last = now;
                    return true;
                });
            });
        }
    }
}
