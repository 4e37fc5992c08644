/*
 * Immutable pair with value semantics. Equals is true for the same instance, or for another Pair2
 * of the same type arguments whose two components are equal under the default comparers.
 * GetHashCode mixes both component hashes, so equal pairs hash alike.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class Pair2<T0, T1>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 storedValue;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T1 storedResult;
    [DebuggerHidden]
    public Pair2(T0 value, T1 result)
    {
        this.storedValue = value;
        this.storedResult = result;
    }
    public T0 value { get { return this.storedValue; } }
    public T1 result { get { return this.storedResult; } }
    [DebuggerHidden]
    public override bool Equals(object obj)
    {
        Pair2<T0, T1> right;
        return
            (object)this == (object)(right = obj as Pair2<T0, T1>) ||
            right != null &&
            EqualityComparer<T0>.Default.Equals(this.storedValue, right.storedValue) &&
            EqualityComparer<T1>.Default.Equals(this.storedResult, right.storedResult);
    }
    [DebuggerHidden]
    public override int GetHashCode()
    {
        // The seed is multiplied and the first hash added, then multiplied again and the second
        // hash added, so swapped components usually give a different hash.
        return (unchecked(427138064 * -1521134295) + 
            EqualityComparer<T0>.Default.GetHashCode(this.storedValue)) * 
            -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this.storedResult);
    }
    [DebuggerHidden]
    public override string ToString()
    {
        T0 cur = default;
        T1 cur1 = default;
        // A null component becomes a null argument, which string.Format prints as empty, for
        // example "T1: , T2: 5".
        return string.Format((IFormatProvider)null, "T1: {0}, T2: {1}", new 
            object[2]
        {
    (object) (string) ((object) (cur = this.storedValue) == null ? (object) null : cur.ToString()),
    (object) (string) ((object) (cur1 = this.storedResult) == null ? (object) null : cur1.ToString())
        });
    }
}
