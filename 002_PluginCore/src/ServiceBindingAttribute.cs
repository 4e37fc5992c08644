using System;

/// <summary>
/// Binds a service key to its handler type on classes or parameters.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Parameter | AttributeTargets.GenericParameter)]
public sealed class ServiceBindingAttribute : Attribute
{
    private readonly ServiceKey serviceType;
    private readonly HandlerType implementation;

    public ServiceBindingAttribute(ServiceKey serviceType, HandlerType implementation)
    {
        this.serviceType = serviceType;
        this.implementation = implementation;
    }

    public ServiceBindingAttribute(HandlerType implementation)
    {
        this.implementation = implementation;
    }

    [UsedImplicitlyAttribute]
    public ServiceKey ServiceType => this.serviceType;

    [UsedImplicitlyAttribute]
    public HandlerType Implementation => this.implementation;
}
