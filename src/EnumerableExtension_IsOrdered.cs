/*
 * Checks whether a sequence is in order by walking it once and comparing each element with the one
 * before. It stops at the first pair that is out of order. Every check treats a sequence of zero
 * or one element as ordered. The strict checks reject equal neighbours and the monotonic ones
 * accept them.
 */
using System;
using System.Collections.Generic;

public static class EnumerableExtension_IsOrdered
{
    public static bool IsIncreasing<T>(this IEnumerable<T> lEnumerable) where T : IComparable<T>
    {
        IEnumerator<T> lIterator = lEnumerable.GetEnumerator();

        if (!lIterator.MoveNext()) return true; // return true for empty

        T lPreviousValue = lIterator.Current;

        while (lIterator.MoveNext())
        {
            // Equal neighbours fail this strict check, so 1, 2, 2, 3 returns false.
            if (lIterator.Current.CompareTo(lPreviousValue) <= 0)
            {
                return false;
            }

            lPreviousValue = lIterator.Current;
        }

        return true;
    }

    public static bool IsDecreasing<T>(this IEnumerable<T> lEnumerable) where T : IComparable<T>
    {
        IEnumerator<T> lIterator = lEnumerable.GetEnumerator();

        if (!lIterator.MoveNext()) return true; // return true for empty

        T lPreviousValue = lIterator.Current;

        while (lIterator.MoveNext())
        {
            // Equal neighbours also fail here, so 3, 3 is not decreasing.
            if (lIterator.Current.CompareTo(lPreviousValue) >= 0)
            {
                return false;
            }

            lPreviousValue = lIterator.Current;
        }

        return true;
    }

    public static bool IsIncreasingMonotonically<T>(this IEnumerable<T> lEnumerable) where T : IComparable<T>
    {
        IEnumerator<T> lIterator = lEnumerable.GetEnumerator();

        if (!lIterator.MoveNext()) return true; // return true for empty

        T lPreviousValue = lIterator.Current;

        while (lIterator.MoveNext())
        {
            // Only a drop fails, so 1, 2, 2, 3 passes while 1, 3, 2 fails at the 2.
            if (lIterator.Current.CompareTo(lPreviousValue) < 0)
            {
                return false;
            }

            lPreviousValue = lIterator.Current;
        }

        return true;
    }

    public static bool IsDecreasingMonotonically<T>(this IEnumerable<T> lEnumerable) where T : IComparable<T>
    {
        IEnumerator<T> lIterator = lEnumerable.GetEnumerator();

        if (!lIterator.MoveNext()) return true; // return true for empty

        T lPreviousValue = lIterator.Current;

        while (lIterator.MoveNext())
        {
            // Equal neighbours pass, so 3, 3, 1 is accepted but 3, 1, 2 fails at the 2.
            if (lIterator.Current.CompareTo(lPreviousValue) > 0)
            {
                return false;
            }

            lPreviousValue = lIterator.Current;
        }

        return true;
    }
}
