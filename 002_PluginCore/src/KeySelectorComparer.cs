/*
 * Equality comparer that compares values by a projected key. Equals and GetHashCode both go
 * through the key's own methods, so they stay consistent.
 */
using System;
using System.Collections.Generic;

internal sealed class KeySelectorComparer<T> : EqualityComparer<T>
{
    private readonly Func<T, object> keySelector;

    public KeySelectorComparer(Func<T, object> keySelector)
    {
        this.keySelector = keySelector;
    }

    public override bool Equals(T x, T y)
    {
        return keySelector(x).Equals(keySelector(y));
    }

    public override int GetHashCode(T obj)
    {
        return keySelector(obj).GetHashCode();
    }
}
