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
    private readonly T0 m_0;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 m_1;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T2 m_2;
    #endregion

    [System.Diagnostics.DebuggerHidden]
    public Triple(T0 p1, T1 p2, T2 p3)
    {
        m_0 = p1;
        m_1 = p2;
        m_2 = p3;
    }

    public T0 GetFirst() { return m_0; }
    public T1 GetSecond() { return m_1; }
    public T2 GetThird() { return m_2; }

    #region Object overrides

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        Triple<T0, T1, T2> other = obj as Triple<T0, T1, T2>;
        // Same reference, or both null through a failed cast, counts as equal.
        if (this == other)
            return true;
        // Fields are compared with the default comparer, so null fields compare equal to null and
        // custom Equals overrides are honoured.
        if ((other != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(m_0, other.m_0) && (System.Collections.Generic.EqualityComparer<T1>.Default.Equals(m_1, other.m_1) && System.Collections.Generic.EqualityComparer<T2>.Default.Equals(m_2, other.m_2))))
            return true;

        return false;
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        // Unchecked multiply-and-add hash; overflow wraps instead of throwing, and equal triples
        // always give equal hashes.
        return ((unchecked(-315908141 * -1521134295) + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(m_0)) * -1521134295
            + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(m_1)) * -1521134295 + System.Collections.Generic.EqualityComparer<T2>.Default.GetHashCode(m_2);
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // Null fields turn into null strings, which string.Format prints as empty, giving for
        // example "(a, , 3)".
        string str1 = m_0 != null ? m_0.ToString() : null;
        string str2 = m_1 != null ? m_1.ToString() : null;
        string str3 = m_2 != null ? m_2.ToString() : null;

        return string.Format(null, "({0}, {1}, {2})", str1, str2, str3);
    }
    #endregion
}
