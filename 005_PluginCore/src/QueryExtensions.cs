/*
 * Applies a filter or transform to a sequence only when a flag is set, so call chains stay fluent.
 * The IQueryable overloads take expression trees that the query provider can translate. The
 * IEnumerable overloads take delegates that run in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class QueryExtensions
{
    public static IQueryable<U> PipeIfElse<T, U>(this IQueryable<T> source, bool condition,
      Func<IQueryable<T>, IQueryable<U>> whenTrue, Func<IQueryable<T>, IQueryable<U>> whenFalse)
    {
        return condition ? whenTrue(source) : whenFalse(source);
    }
    public static IQueryable<T> PipeIf<T>(this IQueryable<T> source, bool condition,
         Func<IQueryable<T>, IQueryable<T>> whenTrue)
    {
        return condition ? whenTrue(source) : source;
    }
    public static IQueryable<T> WhereIf<T>(this IQueryable<T> source, bool condition,
        System.Linq.Expressions.Expression<Func<T, bool>> predicate)
    {
        return condition ? source.Where(predicate) : source;
    }
    /// <summary>
    /// Unlike WhereIf, a Where is always appended; the flag only chooses which expression.
    /// </summary>
    public static IQueryable<T> WhereIfElse<T>(this IQueryable<T> source, bool condition,
        System.Linq.Expressions.Expression<Func<T, bool>> whenTrue, System.Linq.Expressions.Expression<Func<T, bool>> whenFalse)
    {
        return source.Where(condition ? whenTrue : whenFalse);
    }

    /// <summary>
    /// Uses the delegate Where, so the predicate runs in memory even on a source that is also an
    /// IQueryable.
    /// </summary>
    public static IEnumerable<T> WhereIf<T>(this IEnumerable<T> source, bool condition,
      Func<T, bool> predicate)
    {
        return condition ? source.Where(predicate) : source;
    }
    public static IEnumerable<T> PipeIf<T>(this IEnumerable<T> source, bool condition,
         Func<IEnumerable<T>, IEnumerable<T>> whenTrue)
    {
        // Throws if an IQueryable arrives through the IEnumerable overload, since the transform
        // would otherwise run in memory instead of in the provider.
        _ = source is IQueryable
            ? throw new Exception(StringTable.cxg(-417575068))
            : 0;
        return condition ? whenTrue(source) : source;
    }
    public static IEnumerable<U> PipeIfElse<T, U>(this IEnumerable<T> source, bool condition,
      Func<IEnumerable<T>, IEnumerable<U>> whenTrue, Func<IEnumerable<T>, IEnumerable<U>> whenFalse)
    {
        _ = source is IQueryable
            ? throw new Exception(StringTable.cxg(-417575068))
            : 0;
        return condition ? whenTrue(source) : whenFalse(source);
    }
}
