using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

static class EnumerableExtensions
{
    /// <summary>
    /// Returns the elements of the outer enumerable that have at least one matching element in the inner one.
    /// </summary>
    public static IEnumerable<TOuter> LeftJoin<TOuter, TInner, TKey>(
        this IEnumerable<TOuter> outer, IEnumerable<TInner> inner,
        Func<TOuter, TKey> outerKeySelector, Func<TInner, TKey> innerKeySelector)
    {
        if (outer is IQueryable || inner is IQueryable)
        {
            // GroupJoin on an IQueryable would be translated by the query provider rather than run
            // in memory, so both sides must already be in-memory sequences.
            throw new ArgumentException(StringResolver.Decode(344135927));
        }

        // The result is lazy: inner is read and hashed by key when enumeration starts, and outer
        // order is kept. Each outer element appears at most once, however many inner elements
        // match its key.
        return outer
            .GroupJoin(inner, outerKeySelector, innerKeySelector, (item, matches) => new { item, matches })
            .Where(group => group.matches.Any()).Select(group => group.item);
    }

    /// <summary>
    /// Returns the elements of the outer enumerable that have no matching element in the inner one.
    /// </summary>
    public static IEnumerable<TOuter> InnerJoin<TOuter, TInner, TKey>(
        this IEnumerable<TOuter> outer, IEnumerable<TInner> inner,
        Func<TOuter, TKey> outerKeySelector, Func<TInner, TKey> innerKeySelector)
    {
        if (outer is IQueryable || inner is IQueryable)
        {
            throw new ArgumentException(StringResolver.Decode(344135927));
        }

        return outer
            .GroupJoin(inner, outerKeySelector, innerKeySelector, (item, matches) => new { item, matches })
            .Where(group => !group.matches.Any()).Select(group => group.item);
    }

    /// <summary>
    /// Returns the elements whose key is not contained in the given set.
    /// </summary>
    public static IEnumerable<TOuter> WhereKeyNotIn<TOuter, TInner>(
                              this IEnumerable<TOuter> outer, HashSet<TInner> inner,
                              Func<TOuter, TInner> outerKeySelector)
    {
        // inner is read at enumeration time, so changes to the set before iterating affect the
        // result.
        return outer.Where(row => !inner.Contains(outerKeySelector(row)));
    }

    /// <summary>
    /// Returns the elements that are not contained in the given set.
    /// </summary>
    public static IEnumerable<T> WhereNotIn<T>(
                              this IEnumerable<T> first, HashSet<T> second)
    {
        return first.Where(row => !second.Contains(row));
    }

    /// <summary>
    /// Batches a query without the need for the Linq OrderBy. This makes a clear difference in the SQL translated in non-Linq-To-SQL 
    /// scenarios where the query is an abstracted string. When using this, it is important that you be manual scheme for your query (for example,
    ///     an ID order by). Without the service-side ordering, this will often result in items not being return and duplicates being returned. 
    /// This is because the order of the items is not guaranteed without an explicit OrderBy.
    /// </summary>
    public static List<T> FetchInBatches<T>(this IQueryable<T> query, int batchSize)
    {
        int skip = 0;
        var results = new List<T>();
        List<T> batchResults;
        do
        {
            // Each batch is a separate round trip; without a stable ordering in the query, rows
            // can shift between batches and be skipped or repeated.
            batchResults = query.Skip(skip).Take(batchSize).ToList();
            skip += batchSize;
            results.AddRange(batchResults);
            // Stops on an empty batch so a batchSize of zero ends after one query instead of
            // looping forever.
            if (!batchResults.Any())
            {
                break;
            }
        }
        while (batchResults.Count >= batchSize);

        return results;
    }
    /// <summary>
    /// This differs from Normal a Distinct operator, in that unlike the LinQ version of Distinct
    /// which distincts on the entire class (and all properties, functions and declarations in that class) 
    /// this Distinct is about selecting all distinct "by" the given column.
    /// </summary>
    public static IEnumerable<TSource> DistinctBy<TSource, TKey>(
        this IEnumerable<TSource> source,
        Func<TSource, TKey> keySelector)
    {
        var knownKeys = new HashSet<TKey>();
        foreach (var element in source)
        {
            // Add returns false for a key already seen, so the first element with each key wins
            // and later ones are dropped. Source order is preserved.
            if (knownKeys.Add(keySelector(element)))
            {
                yield return element;
            }
        }
    }

    public static HashSet<T> ToSingleHashSet<T>(this T value)
    {
        var result = new HashSet<T>();
        result.Add(value);
        return result;
    }

    public static HashSet<T> ToHashSet<T>(this IEnumerable<T> collection)
    {
        return new HashSet<T>(collection.ToList());
    }
    public static IEnumerable<IReadOnlyList<TSource>> Chunk<TSource>(this IEnumerable<TSource> source, int size)
    {
        List<TSource> list = null;
        foreach (var item in source)
        {
            if (list == null)
            {
                list = new List<TSource>(size);
            }

            list.Add(item);

            if (list.Count == size)
            {
                yield return list;
                // Each yielded chunk is a new list, so callers may keep it after the next chunk is
                // produced.
                list = null;
            }
        }

        // The final, partial chunk is yielded. For 7 items with size 3, this gives the chunks 3,
        // 3, 1.
        if (list != null && list.Count > 0)
        {
            yield return list;
        }
    }

    static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source, Random rng)
    {
        var list = source.ToList();
        for (int i = 0; i < list.Count; i++)
        {
            // This is an incremental Fisher–Yates shuffle. Moving list[i] into the slot just taken
            // keeps the unpicked items in positions i+1 onward, so each item is yielded exactly
            // once.
            int j = rng.Next(i, list.Count);
            yield return list[j];
            list[j] = list[i];
        }
    }

    public static T[] WrapInArray<T>(this T value)
    {
        return new T[] { value };
    }
    public static List<T> WrapInList<T>(this T value)
    {
        var result = new List<T>();
        result.Add(value);
        return result;
    }

    public static IEnumerable<T> ToSequence<T>(this T value)
    {
        yield return value;
    }
}
