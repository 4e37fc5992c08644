/*
 * Maps each registered type to a provider that creates and releases its instances. Registering the
 * same type again replaces the earlier provider.
 */
using System;
using System.Collections.Generic;

internal sealed class ServiceLocator : ContainerBase
{
    private IDictionary<Type, IProvider> _someone;
    public override void Register<T>(IProvider o)
    {
        if (_someone == null)
        {
            _someone = new Dictionary<Type, IProvider>();
        }
        _someone[typeof(T)] = o;
    }

    public override T Resolve<T>()
    {
        T variable = default;
        if (_someone.TryGetValue(typeof(T), out var optVm))
        {
            if (optVm.Resolve() is T value)
            {
                variable = value;
            }
        }
        // Reached both when no provider is registered and when the provider's result is not a T.
        if (variable == null)
        {
            throw new InvalidOperationException("无法给定类型的VM或者视图");
        }

        variable.SetContext(this);
        return variable;
    }

    public override void Release<T>(ref T view)
    {
        if (view == null)
        {
            return;
        }

        // The caller's reference is cleared afterwards, even when no provider matches.
        view.SetViewModel(this);
        if (_someone.TryGetValue(typeof(T), out var optVm))
        {
            optVm.Release(view);
        }
        view = default;
    }
}
