/*
 * Stores three values of any types, fixed at construction, with value-based equality. Two
 * instances are equal when each pair of fields is equal under the default comparer. The hash
 * combines the three field hashes, so equal instances hash alike. The text form lists all three
 * fields in parentheses.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Consente di poter gestire le tuple in Net4 fx
/// Cosa diversa dalle "Tupla" di c#
/// https://en.wikipedia.org/wiki/Tuple
/// </summary>
internal sealed class Triple<T0, T1, T2>
{
    #region Fields
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 m_first;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 m_second;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T2 m_third;
    #endregion

    [System.Diagnostics.DebuggerHidden]
    public Triple(T0 first, T1 second, T2 third)
    {
        m_first = first;
        m_second = second;
        m_third = third;
    }

    /// <summary>
    /// The fields are readonly, so these getters always return the constructor's arguments.
    /// </summary>
    public T0 GetFirst() { return m_first; }
    public T1 GetSecond() { return m_second; }
    public T2 GetThird() { return m_third; }

    #region Object overrides

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        // A null argument or an object of another type, including a Triple with different type
        // arguments, makes other null.
        Triple<T0, T1, T2> other = obj as Triple<T0, T1, T2>;
        // No == operator is defined here, so this is a reference check and returns true at once
        // for the same instance.
        if (this == other)
            return true;
        if ((other != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(m_first, other.m_first) && (System.Collections.Generic.EqualityComparer<T1>.Default.Equals(m_second, other.m_second) && System.Collections.Generic.EqualityComparer<T2>.Default.Equals(m_third, other.m_third))))
            return true;

        return false;
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        // Starts from a fixed seed, then for each field in order multiplies the running value and
        // adds that field's default-comparer hash, so swapping two equal-typed values usually
        // changes the result.
        return ((unchecked(-315908141 * -1521134295) + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(m_first)) * -1521134295
            + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(m_second)) * -1521134295 + System.Collections.Generic.EqualityComparer<T2>.Default.GetHashCode(m_third);
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // Null fields stay null here, and string.Format prints a null argument as empty text, so a
        // null second field gives "(a, , c)".
        string first = m_first != null ? m_first.ToString() : null;
        string second = m_second != null ? m_second.ToString() : null;
        string third = m_third != null ? m_third.ToString() : null;

        return string.Format(null, "({0}, {1}, {2})", first, second, third);
    }
    #endregion
}
