/*
 * Index access on untyped item sources (picker and carousel ItemsSource, layout children).
 * Declared in the root namespace so that every JalnoVel.* file finds them without a using, and
 * before any same-named extension brought in by a using.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JalnoVel
{
    public static class EnumerableExtensions
    {
        // The item at the index, or null when the index is outside the source.
        public static object GetItem(this IEnumerable source, int index)
        {
            var i = 0;
            foreach (var item in source)
            {
                if (i++ == index)
                {
                    return item;
                }
            }
            return null;
        }

        public static List<object> GetList(this IEnumerable source) => source.Cast<object>().ToList();

        public static int GetCount(this IEnumerable source) => source.Cast<object>().Count();

        // A shallow copy of the list.
        public static List<T> Clone<T>(this List<T> source) => new List<T>(source);
    }
}
