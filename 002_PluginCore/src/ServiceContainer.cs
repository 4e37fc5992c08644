/*
 * Keeps one value holder per type and hands out instances from it. Create takes the holder's
 * value, attaches it to this container, and throws if none is available. Load detaches an item,
 * writes it back into its type's holder when one exists, and clears the caller's reference.
 */
using System;
using System.Collections.Generic;

internal sealed class ServiceContainer : EntityStore
{
    private IDictionary<Type, IValueHolder> holders;

    public override void Save<T>(IValueHolder holder)
    {
        if (holders == null)
        {
            holders = new Dictionary<Type, IValueHolder>();
        }
        // A later Save for the same type replaces the earlier holder.
        holders[typeof(T)] = holder;
    }

    public override T Create<T>()
    {
        T result = default(T);
        IValueHolder holder;
        if (holders != null && holders.TryGetValue(typeof(T), out holder))
        {
            result = holder.GetValue() as T;
        }
        if (result == null)
        {
            throw new InvalidOperationException(StringResolver.Decode(344128079));
        }
        result.Attach(this);
        return result;
    }

    public override void Load<T>(ref T item)
    {
        if (item == null)
        {
            return;
        }
        item.Detach(this);
        IValueHolder holder;
        if (holders != null && holders.TryGetValue(typeof(T), out holder))
        {
            holder.SetValue(item);
        }
        item = default(T);
    }
}
