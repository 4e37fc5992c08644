/*
 * An RPC client whose request info CreateRequestInfo builds from an auth token and a customer id,
 * tagged with a fixed client software name. Its error handling defers to the base client.
 */
using System;
using System.Runtime.InteropServices;
using PluginCore.RPC;

[ComVisible(false)]
public sealed class RequestContext : FmRpcClient
{
	public EventHandler Changed;

	public RequestContext(RequestInfo user, string serverURL) : base(user, serverURL)
	{
	}

	public override bool IsHandledError(string message, string endpoint)
	{
		return base.IsHandledError(message, endpoint);
	}

	public static RequestInfo CreateRequestInfo(string token, string customerId)
	{
		return new RequestInfo
		{
			Authentication = token,
			ClientSoftwareName = "Revit_Calbedex_CAD_Building_Export",
			CustomerId = customerId
		};
	}
}
