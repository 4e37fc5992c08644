/*
 * A header filter that defers validation to its base class and builds RequestInfo objects with a
 * fixed client software name.
 */
using System;
using System.Runtime.InteropServices;
using PluginCore.RPC;

[ComVisible(false)]
public sealed class RequestHeaderFilter : vr
{
	public override bool ValidateHeader(string name, string path)
	{
		return base.ValidateHeader(name, path);
	}

	public EventHandler Changed;

	public static RequestInfo BuildRequestInfo(string authentication, string customerId)
	{
		return new RequestInfo
		{
			Authentication = authentication,
			ClientSoftwareName = ResourceDecoder.GetString(1125856087),
			CustomerId = customerId
		};
	}
}
