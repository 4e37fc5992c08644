using System;

/// <summary>
/// Marks members that no code reads, such as MeansImplicitUseAttribute's two properties. Holds a
/// service key and handler type pair; AllowMultiple is not set, so each target carries at
/// most one.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public sealed class UsedImplicitlyAttribute : Attribute
{
	private readonly ImplicitUseKindFlags serviceKey;
	private readonly ImplicitUseTargetFlags handlerType;


	public UsedImplicitlyAttribute()
	{
	}

	public UsedImplicitlyAttribute(
		ImplicitUseKindFlags serviceKey, ImplicitUseTargetFlags handlerType)
	{
		this.serviceKey = serviceKey;
		this.handlerType = handlerType;
	}

	public ImplicitUseKindFlags GetServiceType()
	{
		return serviceKey;
	}
	public ImplicitUseTargetFlags GetHandlerType()
	{
		return handlerType;
	}
}
