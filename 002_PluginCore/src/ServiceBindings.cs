/*
 * Static factories for WCF client settings: buffered and streamed BasicHttp bindings whose
 * security mode depends on the address, a NetTcp binding without security, an MTOM binding and a
 * default endpoint address. Each call builds a new object, so callers can change it without
 * touching others.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Text;

public sealed class ServiceBindings
{
    public static BasicHttpBinding CreateBufferedHttpBinding(string address)
    {
        // The security mode comes from the address, so the same factory serves both secured and
        // plain endpoints.
        BasicHttpBinding binding = new BasicHttpBinding(ServiceBindings.GetSecurityMode(address));
        binding.TextEncoding = Encoding.UTF8;
        // 20971520 bytes is 20 MB; in buffered mode WCF requires MaxBufferSize to equal
        // MaxReceivedMessageSize, so the two must change together.
        binding.MaxBufferSize = 20971520;
        binding.MaxBufferPoolSize = 20971520L;
        binding.MessageEncoding = WSMessageEncoding.Text;
        binding.TransferMode = TransferMode.Buffered;
        binding.MaxReceivedMessageSize = 20971520L;
        binding.ReaderQuotas.MaxArrayLength = 20971520;
        binding.ReaderQuotas.MaxStringContentLength = 20971520;
        return binding;
    }

    /// <summary>
    /// Transport security is picked only when the address contains the decoded marker, matched
    /// case-sensitively; otherwise None. A null address throws.
    /// </summary>
    private static BasicHttpSecurityMode GetSecurityMode(string address)
    {
        if (address.Contains(StringResolver.Decode(344106713)))
            return BasicHttpSecurityMode.Transport;
        return BasicHttpSecurityMode.None;
    }

    /// <summary>
    /// TCP binding with a 1 MB buffer pool, buffer and received-message limits of int.MaxValue, and
    /// one-minute timeouts for every phase.
    /// </summary>
    public static NetTcpBinding CreateNetTcpBinding()
    {
        return new NetTcpBinding()
        {
            Security =
            {
                Mode = SecurityMode.None
            },
            TransferMode = TransferMode.Buffered,
            MaxBufferSize = int.MaxValue,
            MaxBufferPoolSize = 1048576L,
            MaxReceivedMessageSize = 2147483647L,
            ReaderQuotas =
            {
                MaxArrayLength = int.MaxValue,
                MaxStringContentLength = int.MaxValue
            },
            TransactionProtocol = TransactionProtocol.OleTransactions,
            TransactionFlow = false,
            ReceiveTimeout = new TimeSpan(0, 1, 0),
            SendTimeout = new TimeSpan(0, 1, 0),
            OpenTimeout = new TimeSpan(0, 1, 0),
            CloseTimeout = new TimeSpan(0, 1, 0)
        };
    }

    public static BasicHttpBinding CreateStreamingHttpBinding(string address)
    {
        BasicHttpBinding binding = new BasicHttpBinding(ServiceBindings.GetSecurityMode(address));
        binding.TextEncoding = Encoding.UTF8;
        binding.MessageEncoding = WSMessageEncoding.Text;
        binding.TransferMode = TransferMode.Streamed;
        // 178257920 bytes is 170 MB; in streamed mode the body is not buffered whole, so only this
        // received limit and the reader quotas bound its size.
        binding.MaxReceivedMessageSize = 178257920L;
        binding.ReaderQuotas.MaxArrayLength = 178257920;
        binding.ReaderQuotas.MaxStringContentLength = 178257920;
        binding.Name = StringResolver.Decode(344106698);
        // Receive of 22 minutes and send of 25 minutes are far above the BasicHttpBinding
        // defaults, allowing long uploads and downloads.
        binding.ReceiveTimeout = new TimeSpan(0, 22, 0);
        binding.SendTimeout = new TimeSpan(0, 25, 0);
        return binding;
    }

    /// <summary>
    /// MTOM streams only the response; the receive limit is about 10 GB (10067108864 bytes), beyond
    /// int range, which is why it is a long.
    /// </summary>
    public static BasicHttpBinding CreateMtomBinding()
    {
        // Security is left at the BasicHttpBinding default of None, whatever the address.
        return new BasicHttpBinding()
        {
            Name = StringResolver.Decode(344106735),
            MessageEncoding = WSMessageEncoding.Mtom,
            TransferMode = TransferMode.StreamedResponse,
            MaxReceivedMessageSize = 10067108864L
        };
    }

    public static EndpointAddress CreateDefaultEndpoint()
    {
        // Every call returns a new address built from the decoded string.
        return new EndpointAddress(StringResolver.Decode(344106253));
    }
}
