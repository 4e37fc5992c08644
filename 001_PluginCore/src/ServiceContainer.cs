using System;
using System.Collections.Generic;

internal sealed class ServiceContainer : EntityFactory
{
    private IDictionary<Type, IObjectSetting> settings;
    public override void Populate<T>(IObjectSetting setting)
    {
        if (settings == null)
        {
            settings = new Dictionary<Type, IObjectSetting>();
        }

        // A later registration for the same type replaces the earlier one.
        settings[typeof(T)] = setting;
    }
    public override T Create<T>()
    {
        T result;
        result = default(T);
        IObjectSetting setting;
        // Create throws unless a setting is registered for T and it yields an object of type T.
        if (settings.TryGetValue(typeof(T), out setting))
        {
            result = setting.GetObject() as T;
        }

        if (result == null)
        {
            throw new InvalidOperationException(ResourceStrings.GetString(446035099));
        }

        // The object is attached to this container before the caller receives it. Refresh detaches
        // it again.
        result.Attach(this);
        return result;
    }
    public override void Refresh<T>(ref T item)
    {
        // A null item is ignored, so calling Refresh twice on the same variable does nothing the
        // second time.
        if (item == null)
        {
            return;
        }

        // The item is detached first and then handed back to its setting for reuse. If no setting
        // is registered for T, it is only detached.
        item.Detach(this);
        IObjectSetting setting;
        if (settings.TryGetValue(typeof(T), out setting))
        {
            setting.SetObject(item);
        }

        // Clears the caller's reference so the recycled object is not used after it has been
        // returned.
        item = default(T);
    }
}
