/*
 * Adds fluent LINQ helpers that apply a step only when a flag is true, or pick one of two steps by
 * the flag. The IQueryable overloads take expression trees, so a provider can still translate the
 * chosen filter. The IEnumerable overloads take delegates. With a false flag and no alternative,
 * the source is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

internal static class ConditionalQueryExtensions
{
	public static IQueryable<U> ConditionalSelect<T, U>(this IQueryable<T> source, bool condition, Func<IQueryable<T>, IQueryable<U>> whenTrue, Func<IQueryable<T>, IQueryable<U>> whenFalse)
	{
		if (condition)
		{
			return whenTrue(source);
		}
		return whenFalse(source);
	}

	public static IQueryable<T> ConditionalApply<T>(this IQueryable<T> source, bool condition, Func<IQueryable<T>, IQueryable<T>> apply)
	{
		if (condition)
		{
			return apply(source);
		}
		return source;
	}

	public static IQueryable<T> WhereIf<T>(this IQueryable<T> source, bool condition, Expression<Func<T, bool>> predicate)
	{
		if (condition)
		{
			return source.Where(predicate);
		}
		return source;
	}

	public static IQueryable<T> WhereIfElse<T>(this IQueryable<T> source, bool condition, Expression<Func<T, bool>> whenTrue, Expression<Func<T, bool>> whenFalse)
	{
		// Unlike WhereIf, a filter is applied either way: true picks the first predicate and false
		// the second.
		Expression<Func<T, bool>> predicate = condition ? whenTrue : whenFalse;
		return source.Where(predicate);
	}

	public static IEnumerable<T> WhereIf<T>(this IEnumerable<T> source, bool condition, Func<T, bool> predicate)
	{
		if (condition)
		{
			return source.Where(predicate);
		}
		return source;
	}

	public static IEnumerable<T> ConditionalApply<T>(this IEnumerable<T> source, bool condition, Func<IEnumerable<T>, IEnumerable<T>> apply)
	{
		// Throws when the sequence is really an IQueryable, so the delegates are not applied to a
		// query that should stay translatable; the IEnumerable WhereIf has no such check.
		if (source is IQueryable)
		{
			throw new Exception(ResourceDecoder.GetString(1125846357));
		}
		if (condition)
		{
			return apply(source);
		}
		return source;
	}

	public static IEnumerable<U> ConditionalSelect<T, U>(this IEnumerable<T> source, bool condition, Func<IEnumerable<T>, IEnumerable<U>> whenTrue, Func<IEnumerable<T>, IEnumerable<U>> whenFalse)
	{
		if (source is IQueryable)
		{
			throw new Exception(ResourceDecoder.GetString(1125846357));
		}
		if (condition)
		{
			return whenTrue(source);
		}
		return whenFalse(source);
	}
}
