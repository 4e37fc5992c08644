using System;

/// <summary>
/// Holds a kind of use and the targets it covers, on classes, parameters and generic parameters.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Parameter | AttributeTargets.GenericParameter)]
public sealed class MeansImplicitUseAttribute : Attribute
{
    private readonly ImplicitUseKindFlags serviceType;
    private readonly ImplicitUseTargetFlags implementation;

    public MeansImplicitUseAttribute(ImplicitUseKindFlags serviceType, ImplicitUseTargetFlags implementation)
    {
        this.serviceType = serviceType;
        this.implementation = implementation;
    }

    public MeansImplicitUseAttribute(ImplicitUseTargetFlags implementation)
    {
        this.implementation = implementation;
    }

    [UsedImplicitlyAttribute]
    public ImplicitUseKindFlags ServiceType => this.serviceType;

    [UsedImplicitlyAttribute]
    public ImplicitUseTargetFlags Implementation => this.implementation;
}
