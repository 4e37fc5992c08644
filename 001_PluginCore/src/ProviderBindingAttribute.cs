using System;

/// <summary>
/// Associates a target with a service key and lifetime scope; it can be placed on any kind of
/// target.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public sealed class ProviderBindingAttribute : Attribute
{
    private readonly ImplicitUseKindFlags serviceKey;

    private readonly LifetimeScope lifetimeScope;

    public ProviderBindingAttribute(ImplicitUseKindFlags key, LifetimeScope scope)
    {
        this.serviceKey = key;
        this.lifetimeScope = scope;
    }

    public ImplicitUseKindFlags GetServiceKey()
    {
        return this.serviceKey;
    }

    public LifetimeScope GetLifetimeScope()
    {
        return this.lifetimeScope;
    }
}
