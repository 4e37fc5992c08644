using System;

/// <summary>
/// Holds a service key and handler type pair; AllowMultiple is not set, so each target carries at
/// most one.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public sealed class ServiceBindingAttribute2 : Attribute
{
	private readonly ServiceKey serviceKey;
	private readonly HandlerType handlerType;


	public ServiceBindingAttribute2()
	{
	}

	public ServiceBindingAttribute2(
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
