using System;
using System.Collections.Generic;
using System.Diagnostics;

/// <typeparam name="T1">Type of value</typeparam>
/// <typeparam name="T2">Type of result</typeparam>
internal sealed class ResultPair<T1, T2>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T1 _value;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T2 _result;

    [DebuggerHidden]
    public ResultPair(T1 value, T2 result)
    {
        this._value = value;
        this._result = result;
    }
    ///<summary>
    /// Key value
    /// </summary>
    public T1 value
    {
        get { return this._value; }
    }

    ///<summary>
    /// Results data
    /// </summary>
    public T2 result
    {
        get { return this._result; }
    }

    [DebuggerHidden]
    public override bool Equals(object obj)
    {
        ResultPair<T1, T2> the = this;
        ResultPair<T1, T2> set = obj as ResultPair<T1, T2>;
        // Same reference is equal; otherwise both the value and the result must match by default
        // equality, and null obj is unequal.
        if (!ReferenceEquals(the, set))
        {
            if (set != null && EqualityComparer<T1>.Default.Equals(this._value, set._value))
            {
                return EqualityComparer<T2>.Default.Equals(this._result, set._result);
            }
            return false;
        }
        return true;
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        // The hash combines both fields with a fixed seed and multiplier and lets overflow wrap,
        // so pairs that are equal always hash alike.
        int seed = 427138064;
        int hashCode = unchecked(seed * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this._value));
        return unchecked(hashCode * -1521134295 + EqualityComparer<T2>.Default.GetHashCode(this._result));
    }

    [DebuggerHidden]
    public override string ToString()
    {
        T1 first = this._value;
        T2 second = this._result;
        string firstText = first != null ? first.ToString() : null;
        string secondText = second != null ? second.ToString() : null;
        return string.Format((IFormatProvider)null, "({0}, {1})", new object[] { firstText, secondText });
    }
}
