using System;

/// <summary>
/// Holds a kind of use and the targets it covers, on classes, parameters and generic parameters.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Parameter | AttributeTargets.GenericParameter)]
public sealed class MeansImplicitUseAttribute : Attribute
{
    private readonly ServiceKey serviceType;
    private readonly HandlerType implementation;

    public MeansImplicitUseAttribute(ServiceKey serviceType, HandlerType implementation)
    {
        this.serviceType = serviceType;
        this.implementation = implementation;
    }

    public MeansImplicitUseAttribute(HandlerType implementation)
    {
        this.implementation = implementation;
    }

    [UsedImplicitlyAttribute]
    public ServiceKey ServiceType => this.serviceType;

    [UsedImplicitlyAttribute]
    public HandlerType Implementation => this.implementation;
}
