using System;

/// <summary>
/// Marks members that no code reads, such as ServiceBindingAttribute's two properties. Holds a
/// service key and handler type pair; AllowMultiple is not set, so each target carries at
/// most one.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public sealed class UsedImplicitlyAttribute : Attribute
{
	private readonly ServiceKey serviceKey;
	private readonly HandlerType handlerType;


	public UsedImplicitlyAttribute()
	{
	}

	public UsedImplicitlyAttribute(
		ServiceKey serviceKey, HandlerType handlerType)
	{
		this.serviceKey = serviceKey;
		this.handlerType = handlerType;
	}

	public ServiceKey GetServiceType()
	{
		return serviceKey;
	}
	public HandlerType GetHandlerType()
	{
		return handlerType;
	}
}
