/*
 * Builds WCF bindings for service calls: a buffered HTTP binding capped at 20 MiB, an unsecured
 * TCP binding with open limits, a streamed HTTP binding capped at 170 MiB, and an MTOM binding
 * with streamed responses. The two URL-based HTTP builders share GetBasicHttpSecurityMode, so the
 * URL decides transport security. CreateEndpointAddress returns one fixed address that does not
 * depend on any of the bindings.
 */
using System;
using System.ServiceModel;

public sealed class WcfBindingFactory
{
	public static BasicHttpBinding CreateBasicHttpBinding(string url)
	{
		// 20971520 is 20 × 1048576, or 20 MiB. Buffered mode needs MaxBufferSize to equal
		// MaxReceivedMessageSize, and here both use that value.
		var httpBinding = new BasicHttpBinding(GetBasicHttpSecurityMode(url))
		{
			TextEncoding = System.Text.Encoding.UTF8,
			MaxBufferSize = 20971520,
			MaxBufferPoolSize = 20971520,
			MessageEncoding = WSMessageEncoding.Text,
			TransferMode = TransferMode.Buffered,
			MaxReceivedMessageSize = 20971520
		};

		// Reader quotas are set separately. Without them, the XML reader's default limits would
		// reject long strings or arrays well below 20 MiB.
		httpBinding.ReaderQuotas.MaxArrayLength = 20971520;
		httpBinding.ReaderQuotas.MaxStringContentLength = 20971520;

		return httpBinding;
	}

	private static BasicHttpSecurityMode GetBasicHttpSecurityMode(string url)
	{
		if (url.Contains("https"))
		{
			return BasicHttpSecurityMode.Transport;
		}

		return BasicHttpSecurityMode.None;
	}

	public static NetTcpBinding CreateNetTcpBinding()
	{
		// Message size, buffer size and reader quotas are unbounded here, but the buffer pool stays at 1048576
		// bytes; every timeout is 60 seconds.
		var serviceBinding = new NetTcpBinding()
		{
			Security = { Mode = SecurityMode.None },
			TransferMode = TransferMode.Buffered,
			MaxBufferSize = 2147483647,
			MaxBufferPoolSize = 1048576,
			MaxReceivedMessageSize = 2147483647,
			ReaderQuotas =
			{
				MaxArrayLength = int.MaxValue,
				MaxStringContentLength = int.MaxValue
			},
			TransactionProtocol = TransactionProtocol.OleTransactions,
			TransactionFlow = false,
			ReceiveTimeout = TimeSpan.FromSeconds(60),
			SendTimeout = TimeSpan.FromSeconds(60),
			OpenTimeout = TimeSpan.FromSeconds(60),
			CloseTimeout = TimeSpan.FromSeconds(60)
		};
		return serviceBinding;
	}

	public static BasicHttpBinding CreateStreamedBinding(string url)
	{
		// Streamed mode reads the body as it arrives, so no buffer size is set and only the 170 ×
		// 1048576 = 178257920 byte receive limit caps a message.
		var httpBinding = new BasicHttpBinding(GetBasicHttpSecurityMode(url))
		{
			TextEncoding = System.Text.Encoding.UTF8,
			MessageEncoding = WSMessageEncoding.Text,
			TransferMode = TransferMode.Streamed,
			MaxReceivedMessageSize = 178257920
		};

		httpBinding.ReaderQuotas.MaxArrayLength = 178257920;
		httpBinding.ReaderQuotas.MaxStringContentLength = 178257920;
		httpBinding.Name = "LargeStreamedBinding";
		// Receive may wait 22 minutes and send 25, so large streams are not cut off by shorter
		// timeouts.
		httpBinding.ReceiveTimeout = new TimeSpan(0, 22, 0);
		httpBinding.SendTimeout = new TimeSpan(0, 25, 0);

		return httpBinding;
	}

	public static BasicHttpBinding CreateMtomBinding()
	{
		// The receive limit 10067108864 exceeds int.MaxValue, which needs the long-typed
		// MaxReceivedMessageSize; only responses are streamed.
		BasicHttpBinding binding = new BasicHttpBinding
		{
			Name = "BasicHttpBinding_StreamedResponse",
			MessageEncoding = WSMessageEncoding.Mtom,
			TransferMode = TransferMode.StreamedResponse,
			MaxReceivedMessageSize = 10067108864
		};

		return binding;
	}

	/// <summary>
	/// Returns a hard-coded HTTPS address that is not derived from any URL passed to the binding
	/// builders.
	/// </summary>
	public static EndpointAddress CreateEndpointAddress()
	{
		return new EndpointAddress("https://online.calbedex.com/apps/pluginweb/PluginService.svc");
	}
}
