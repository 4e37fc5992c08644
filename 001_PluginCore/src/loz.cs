using System;
using PluginCore.Shared.Models;

/// <summary>
/// Associates a target with a service key and lifetime scope; it can be placed on any kind of
/// target.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public sealed class ProviderBindingAttribute : Attribute
{
    private readonly ServiceKey serviceKey;

    private readonly LifetimeScope lifetimeScope;

    public ProviderBindingAttribute(ServiceKey key, LifetimeScope scope)
    {
        this.serviceKey = key;
        this.lifetimeScope = scope;
    }

    public ServiceKey GetServiceKey()
    {
        return this.serviceKey;
    }

    public LifetimeScope GetLifetimeScope()
    {
        return this.lifetimeScope;
    }
}

/// <summary>
/// Command metadata; it can appear several times on one method or parameter.
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, AllowMultiple = true)]
public sealed class CommandInfoAttribute : Attribute
{
    private string category;

    private int priority;

    private string label;

    [Display]
    public string Category
    {
        get
        {
            return this.category;
        }
        set
        {
            this.category = value;
        }
    }

    public int Priority
    {
        get
        {
            return this.priority;
        }
        set
        {
            this.priority = value;
        }
    }

    [Display]
    public string Label
    {
        get
        {
            return this.label;
        }
        set
        {
            this.label = value;
        }
    }
}

/// <summary>
/// Web payload carrying a text body plus a free-form Tag.
/// </summary>
public sealed class WebPayloadModel : PluginWeb_AbstractData
{
    private string payloadText;

    public string Tag;

    public string GetPayloadText()
    {
        return this.payloadText;
    }

    public void SetPayloadText(string text)
    {
        this.payloadText = text;
    }
}
