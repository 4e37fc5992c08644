/*
 * Immutable pair of two values with value-based equality, so pairs with equal parts can act as the
 * same dictionary key or set member.
 */
using System;
using System.Collections.Generic;

internal sealed class Pair<T0, T1>
{
    private readonly T0 first;
    private readonly T1 second;

    public Pair(T0 first, T1 second)
    {
        this.first = first;
        this.second = second;
    }

    public T0 GetFirst()
    {
        return first;
    }

    public T1 GetSecond()
    {
        return second;
    }

    public override bool Equals(object obj)
    {
        Pair<T0, T1> other = obj as Pair<T0, T1>;
        // Returns true at once for the same reference; a null or differently typed obj casts to
        // null and compares unequal.
        if ((object)this == (object)other)
        {
            return true;
        }
        return other != null
            && EqualityComparer<T0>.Default.Equals(first, other.first)
            && EqualityComparer<T1>.Default.Equals(second, other.second);
    }

    public override int GetHashCode()
    {
        // The multiplications may overflow, and unchecked lets them wrap. Equal pairs get equal
        // hashes because both parts go through the same default comparers that Equals uses.
        unchecked
        {
            int hash = -1881495888 * -1521134295;
            hash = (hash + EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295;
            return hash + EqualityComparer<T1>.Default.GetHashCode(second);
        }
    }

    public override string ToString()
    {
        object[] values = new object[2];
        values[0] = first?.ToString();
        values[1] = second?.ToString();
        return string.Format((IFormatProvider)null, StringTable.cxg(-417500942), values);
    }
}
