/*
 * Wraps one value with value-based equality, hashing and formatting, so holders of equal values
 * compare and hash alike.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class ValueHolder<T0>
{
    [DebuggerHidden]
    public ValueHolder(T0 fileName)
    {
        this.fileName = fileName;
    }

    public T0 FileName => this.fileName;

    [DebuggerHidden]
    public override bool Equals(object obj)
    {
        ValueHolder<T0> other = obj as ValueHolder<T0>;
        // The reference check returns early for the same instance, and the null check makes any
        // non-holder or null argument unequal.
        return this == other || (other != null && EqualityComparer<T0>.Default.Equals(this.fileName, other.fileName));
    }

    [DebuggerHidden]
    public override int GetHashCode() => unchecked(-128361317 * -1521134295) + EqualityComparer<T0>.Default.GetHashCode(this.fileName);

    [DebuggerHidden]
    public override string ToString() => string.Format(null, ResourceDecoder.GetString(1125790286), new object[]
    {
            this.fileName?.ToString()
    });

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 fileName;
}
