/*
 * Adds FindIndex to any IList, using List's own FindIndex when the list is a List and otherwise
 * scanning from index 0.
 */
using System;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20
{
    public static class IListExtensions
    {
        public static int FindIndex<T>(this IList<T> list, Predicate<T> predicate)
        {
            if (list is List<T> asList)
            {
                return asList.FindIndex(predicate);
            }
            for (int i = 0; i < list.Count; i++)
            {
                if (predicate(list[i]))
                {
                    return i;
                }
            }
            // Returns -1 when nothing matches, including for an empty list.
            return -1;
        }
    }
}
