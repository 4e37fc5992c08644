/*
 * Request client subclass that keeps the base request validation unchanged and offers a factory
 * that fills an RPC RequestInfo with the given authentication and customer id plus a fixed client
 * software name.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class PluginRequestBuilder : BuildingRpcClient
{
	public EventHandler StateChanged;

	public override bool ValidateRequest(string swName, string loginName)
	{
		return base.ValidateRequest(swName, loginName);
	}

	public static PluginCore.RPC.RequestInfo CreateRequestInfo(string auth, string customerId)
	{
		PluginCore.RPC.RequestInfo requestInfo = new PluginCore.RPC.RequestInfo();
		requestInfo.Authentication = auth;
		requestInfo.ClientSoftwareName = "Revit";
		requestInfo.CustomerId = customerId;
		return requestInfo;
	}
}
