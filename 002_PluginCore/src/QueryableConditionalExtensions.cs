using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

/// <summary>
/// Extension methods that apply a query step, or choose between two, according to a boolean. The
/// IQueryable overloads keep predicates as expression trees, so the provider can translate them.
/// The IEnumerable overloads use delegates, and two of them refuse sources that are really
/// IQueryable.
/// </summary>
internal static class QueryableConditionalExtensions
{
    public static IQueryable<U> ConditionalSelect<T, U>(this IQueryable<T> source, bool condition, Func<IQueryable<T>, IQueryable<U>> thenPart, Func<IQueryable<T>, IQueryable<U>> elsePart) => (condition) ? thenPart(source) : elsePart(source);
    public static IQueryable<T> ConditionalApply<T>(this IQueryable<T> source, bool condition, Func<IQueryable<T>, IQueryable<T>> thenPart) => (condition) ? thenPart(source) : source;
    public static IQueryable<T> WhereIf<T>(this IQueryable<T> source, bool condition, Expression<Func<T, bool>> predicate) => (condition) ? source.Where(predicate) : source;
    /// <summary>
    /// Unlike WhereIf, this always adds a Where; the condition only picks which predicate goes into
    /// it.
    /// </summary>
    public static IQueryable<T> WhereIfElse<T>(this IQueryable<T> source, bool condition, Expression<Func<T, bool>> predicateIf, Expression<Func<T, bool>> predicateElse) => source.Where((condition) ? predicateIf : predicateElse);
    
    /// <summary>
    /// This overload has no IQueryable check. A queryable typed as IEnumerable gets an in-memory
    /// filter here.
    /// </summary>
    public static IEnumerable<T> WhereIf<T>(this IEnumerable<T> source, bool condition, Func<T, bool> predicate) => (condition) ? source.Where(predicate) : source;
    public static IEnumerable<T> ConditionalApply<T>(this IEnumerable<T> source, bool condition, Func<IEnumerable<T>, IEnumerable<T>> thenPart)
    {
        // The check runs before the condition is tested, so an IQueryable source throws even when
        // condition is false.
        if (source is IQueryable) throw new System.Exception(StringResolver.Decode(344135898));
        return (condition) ? thenPart(source) : source;
    }

    public static IEnumerable<U> ConditionalSelect<T, U>(this IEnumerable<T> source, bool condition, Func<IEnumerable<T>, IEnumerable<U>> thenPart, Func<IEnumerable<T>, IEnumerable<U>> elsePart)
    {
        if (source is IQueryable) throw new System.Exception(StringResolver.Decode(344135898));
        return (condition) ? thenPart(source) : elsePart(source);
    }
}
