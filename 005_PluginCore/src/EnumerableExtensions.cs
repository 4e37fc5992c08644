/*
 * Copies the items of a non-generic sequence that are TResult into a new list, in their original
 * order, and drops all other items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[ComVisible(false)]
public static class EnumerableExtensions
{
    public static List<TResult> ToTypedList<TResult>(this IEnumerable source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(StringTable.Get(-417576923));
        }
        IEnumerator enumerator = source.GetEnumerator();
        List<TResult> result = new List<TResult>();
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            // A null item fails the is test, so nulls are skipped even when TResult is a reference
            // type.
            if (current is TResult)
            {
                result.Add((TResult)current);
            }
        }
        return result;
    }
}
