using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;

[ComVisible(false)]
public abstract class RpcClientBase
{
    public abstract string ClientServiceNamespace { get; }

    bool _isWrittenByServer_ConnectedBetweenServer = false;

    BlockingCollection<ServiceWebView.PendingCall>
        _blockingCollection_Request_ForPipingServer = null;

    BlockingCollection<ServiceWebView.ReplyMessage>
      _blockingCollection_Response_ForPipingServer = null;

    TimeSpan OvertimeForRequestAndWaiting = TimeSpan.FromMinutes(5);

    protected RpcClientBase()
    {
    }

    /// <summary>
    /// 为 服务器 分配自己的请求调用管道 和 接受调用服务器的返回信息管道
    /// </summary>
    internal void Connect(
        BlockingCollection<ServiceWebView.PendingCall>
            blockingCollection_Request_ForPipingServer,

        BlockingCollection<ServiceWebView.ReplyMessage>
         blockingCollection_Response_ForPipingServer
        )
    {
        // Connect may run only once per client; a second call throws instead of swapping the
        // queues.
        if (_isWrittenByServer_ConnectedBetweenServer)
        {
            throw new Exception("已经接受过服务器的");
        }

        _blockingCollection_Request_ForPipingServer = blockingCollection_Request_ForPipingServer;
        _blockingCollection_Response_ForPipingServer = blockingCollection_Response_ForPipingServer;

        _isWrittenByServer_ConnectedBetweenServer = true;
    }

    string CreateGuidSerialNumber()
    {
        // The serial number is only the first 10 characters of the GUID text, so it is shorter
        // than a full GUID.
        var guid = Guid.NewGuid().ToString().Substring(0, 10);

        return guid;
    }

    protected ReturnType InvokeService<ReturnType>
        (MethodBase method, object[] args)
    {
        // 创建序号
        var theSerialNumberOfPipingPacket = CreateGuidSerialNumber();

        var requestSending = new ServiceWebView.PendingCall()
        {
            ServiceNamespace = this.ClientServiceNamespace,
            CommandName = theSerialNumberOfPipingPacket,
            Method = method,
            Arguments = args,
            IsSynchronous = false,
        };

        ServiceWebView.ReplyMessage responseInfo;
        bool responded;
        lock (_blockingCollection_Response_ForPipingServer)
        {
            _blockingCollection_Request_ForPipingServer.Add(requestSending);

            // Requests wait for their response one at a time, up to OvertimeForRequestAndWaiting
            // (five minutes) in all; responses left over from earlier requests that timed out are
            // skipped. If this request's response does not arrive, a TimeoutException is thrown.
            var deadline = DateTime.UtcNow + OvertimeForRequestAndWaiting;
            do
            {
                var remaining = deadline - DateTime.UtcNow;
                responded = _blockingCollection_Response_ForPipingServer.TryTake(
                    out responseInfo,
                    remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero);
            } while (responded && theSerialNumberOfPipingPacket != responseInfo.Name);
        }
        if (responded)
        {
            var json = JObject.Parse(responseInfo.Value);

            if (theSerialNumberOfPipingPacket != responseInfo.Name)
            {
                throw new Exception(
                    "发送和接受的管道编号无法匹配 ！ ");
            }
            else
            {
                // The response carries both a return value and an exception text; an exception is
                // raised only when the return value is null and the exception text is present, so
                // a null result with no exception text comes back as default.
                ReturnType returnValue = ((JToken)json)
                    .Value<JToken>("InvokeReturnValue")
                    .ToObject<ReturnType>();

                string exceptionInfo = ((JToken)json)
                    .Value<JToken>("WhetherOrNotException_AndDetailInfo")
                    .ToObject<string>();

                if (returnValue == null && exceptionInfo != null)
                {
                    throw new Exception($"客户端错误！处理 {method.Name} 方法时发生异常，错误信息 {exceptionInfo}");
                }
                else if (returnValue != null)
                {
                    return returnValue;
                }
                else
                {
                    return default;
                }
            }
        }
        else
        {
            throw new TimeoutException(
                $"客户端在一定时间[ {method.Name} 时间 {OvertimeForRequestAndWaiting.TotalSeconds} ] 返回结果 ！ ");
        }
    }

    /// <summary>
    /// js 不能使用 ref 参数 ！ 不能通过引用返回任何变化的结果
    /// </summary>
    protected void Notify(MethodBase method, object[] args)
    {
        // 创建序号
        var theSerialNumberOfPipingPacket = CreateGuidSerialNumber();

        // Notify enqueues the request and returns at once, never reading the response queue, so
        // the caller receives no return value.
        var requestSending = new ServiceWebView.PendingCall()
        {
            ServiceNamespace = this.ClientServiceNamespace,
            CommandName = theSerialNumberOfPipingPacket,
            Method = method,
            Arguments = args,
            IsSynchronous = true
        };

        _blockingCollection_Request_ForPipingServer.Add(requestSending);
    }
}
