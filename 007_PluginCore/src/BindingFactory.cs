/*
 * Builds WCF bindings and one fixed endpoint address. Both address-based HTTP bindings choose
 * Transport security or none through GetSecurityMode. The TCP binding turns security off, and the
 * MTOM binding keeps the default mode. Size caps run from 20 MB for buffered HTTP to 170 MB for
 * streamed HTTP, with larger caps on TCP and MTOM.
 */
using ServiceModel = System.ServiceModel;
using System.Net.Http;
using System.Text;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

public sealed class BindingFactory
{
    /// <summary>
    /// The binding is buffered, so each message is held whole in memory. Buffer, pool, received
    /// size and reader quotas share one 20 MB cap (20971520 = 20 × 1024 × 1024), and larger
    /// messages are rejected.
    /// </summary>
    public static ServiceModel.BasicHttpBinding CreateBasicHttpBinding(string address)
    {
        ServiceModel.BasicHttpBinding binding = new ServiceModel.BasicHttpBinding(GetSecurityMode(address))
        {
            TextEncoding = Encoding.UTF8,
            MaxBufferSize = 20971520,
            MaxBufferPoolSize = 20971520L,
            MessageEncoding = ServiceModel.WSMessageEncoding.Text,
            TransferMode = ServiceModel.TransferMode.Buffered,
            MaxReceivedMessageSize = 20971520L,
            ReaderQuotas =
            {
                MaxArrayLength = 20971520,
                MaxStringContentLength = 20971520
            }
        };
        return binding;
    }

    private static ServiceModel.BasicHttpSecurityMode GetSecurityMode(string address)
    {
        // Transport security is chosen only when the address contains the decoded marker. The
        // check is ordinal and case-sensitive, so any other address, including one that differs
        // only in letter case, gets no security.
        if (address.Contains(ResourceDecoder.GetString(1125823407)))
        {
            return ServiceModel.BasicHttpSecurityMode.Transport;
        }
        return ServiceModel.BasicHttpSecurityMode.None;
    }

    /// <summary>
    /// The TCP buffer pool is 1 MB, but the buffer, received size and quotas are at int.MaxValue.
    /// Every timeout is one minute.
    /// </summary>
    public static ServiceModel.NetTcpBinding CreateNetTcpBinding()
    {
        return new ServiceModel.NetTcpBinding()
        {
            Security = { Mode = ServiceModel.SecurityMode.None },
            TransferMode = ServiceModel.TransferMode.Buffered,
            MaxBufferSize = (0x7fffffff),
            MaxBufferPoolSize = (0x00100000),
            MaxReceivedMessageSize = (0x7fffffff),
            ReaderQuotas = { MaxArrayLength = int.MaxValue, MaxStringContentLength = int.MaxValue },
            TransactionProtocol = ServiceModel.TransactionProtocol.OleTransactions,
            TransactionFlow = false,
            ReceiveTimeout = new TimeSpan(0, 1, 0),
            SendTimeout = new TimeSpan(0, 1, 0),
            OpenTimeout = new TimeSpan(0, 1, 0),
            CloseTimeout = new TimeSpan(0, 1, 0)
        };
    }

    public static ServiceModel.BasicHttpBinding CreateStreamedHttpBinding(string address)
    {
        // Streamed transfer moves large bodies without buffering them whole. The cap is 170 MB
        // (178257920 = 170 × 1048576), with a 22-minute receive timeout and a 25-minute send
        // timeout, while open and close timeouts keep their defaults.
        ServiceModel.BasicHttpBinding binding = new ServiceModel.BasicHttpBinding(GetSecurityMode(address))
        {
            TextEncoding = Encoding.UTF8,
            MessageEncoding = ServiceModel.WSMessageEncoding.Text,
            TransferMode = ServiceModel.TransferMode.Streamed,
            MaxReceivedMessageSize = 178257920L,
            ReaderQuotas =
            {
                MaxArrayLength = 178257920,
                MaxStringContentLength = 178257920
            },
            Name = ResourceDecoder.GetString(1125823312),
            ReceiveTimeout = new TimeSpan(0, 22, 0),
            SendTimeout = new TimeSpan(0, 25, 0)
        };
        return binding;
    }

    /// <summary>
    /// Only the response is streamed. The receive cap of 10067108864 bytes is above the 4 GB int
    /// range, so it needs a long.
    /// </summary>
    public static ServiceModel.BasicHttpBinding CreateMtomStreamedBinding()
    {
        // Security mode, buffer sizes and timeouts keep the BasicHttpBinding defaults. Only the
        // name, the MTOM encoding, the transfer mode and the roughly 9.4 GiB receive cap are set.
        return new ServiceModel.BasicHttpBinding()
        {
            Name = ResourceDecoder.GetString(1125823357),
            MessageEncoding = ServiceModel.WSMessageEncoding.Mtom,
            TransferMode = ServiceModel.TransferMode.StreamedResponse,
            MaxReceivedMessageSize = 10067108864L
        };
    }

    public static ServiceModel.EndpointAddress CreateEndpointAddress()
    {
        // The address comes from a decoded resource string, not from any argument.
        return new ServiceModel.EndpointAddress(ResourceDecoder.GetString(1125823259));
    }
}
