/*
 * Holds two values of any types in a pair that never changes after construction and compares by
 * value. Equals, GetHashCode and ToString all read the two fields through the default equality
 * comparers or each value's own ToString.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class Pair2<T0, T1>
{
	[DebuggerHidden]
	public Pair2(T0 first, T1 second)
	{
		this.first = first;
		this.second = second;
	}

	public T0 GetFirst()
	{
		return this.first;
	}

	public T1 GetSecond()
	{
		return this.second;
	}

	[DebuggerHidden]
	public override bool Equals(object obj)
	{
		Pair2<T0, T1> other = obj as Pair2<T0, T1>;
		// True for the same instance, or for another Pair2 of identical type arguments whose parts
		// match; a pair with different type arguments casts to null and is unequal.
		return this == other || (other != null && EqualityComparer<T0>.Default.Equals(this.first, other.first) && EqualityComparer<T1>.Default.Equals(this.second, other.second));
	}

	[DebuggerHidden]
	public override int GetHashCode()
	{
		// Overflow wraps because of unchecked, and equal pairs always hash alike since both use
		// the same default comparers.
		return unchecked((-79424982 * -1521134295 + EqualityComparer<T0>.Default.GetHashCode(this.first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this.second));
	}

	[DebuggerHidden]
	public override string ToString()
	{
		IFormatProvider formatProvider = null;
		string text = StringResolver.Decode(344103982);
		object[] array = new object[2];
		int num = 0;
		T0 t = this.first;
		string text2;
		// A null component becomes a null format argument, which string.Format writes as an empty
		// string.
		if (t == null)
		{
			text2 = null;
		}
		else
		{
			text2 = t.ToString();
		}
		array[num] = text2;
		int num2 = 1;
		T1 t2 = this.second;
		string text3;
		if (t2 == null)
		{
			text3 = null;
		}
		else
		{
			text3 = t2.ToString();
		}
		array[num2] = text3;
		return string.Format(formatProvider, text, array);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T0 first;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T1 second;
}
