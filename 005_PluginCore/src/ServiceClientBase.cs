/*
 * Sends RPC calls for one service namespace over two blocking queues that Initialize supplies, so
 * Initialize must run before any send. SendRequest tags each request with a short GUID prefix,
 * queues it, then waits on the incoming queue under a lock. It skips replies whose GUID differs
 * until its own arrives or the time budget runs out. It then parses the reply JSON, returning the
 * value or throwing when only an exception text came back. SendNotification queues a one-way
 * request and does not wait for anything.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;

[ComVisible(false)]
public abstract class ServiceClientBase
{
    private Boolean _active;
    private BlockingCollection<WebView.RpcRequest> _messageOut;
    private BlockingCollection<WebView.RpcResponse> _messageIn;

    public abstract string ClientServiceNamespace { get; }

    private TimeSpan _timeout = TimeSpan.FromMinutes(5);

    protected ServiceClientBase()
    {
    }

    internal void Initialize(BlockingCollection<WebView.RpcRequest> msgOut, BlockingCollection<WebView.RpcResponse> msgIn)
    {
        // Each instance can be initialized once; a second call throws instead of replacing the
        // queues.
        if (_active) throw new Exception(StringTable.GetString(-417486304));

        _active = true;
        _messageOut = msgOut;
        _messageIn = msgIn;
    }

    /// <summary>
    /// Keeps the first 10 characters of the hyphenated GUID text: eight hex digits, a hyphen and
    /// one more hex digit.
    /// </summary>
    private string _getNewGuidPart()
    {
        return Guid.NewGuid().ToString().Substring(0, 10);
    }

    protected ReturnType SendRequest<ReturnType>(MethodBase methodInvocation, object[] args)
    {
        var guid = _getNewGuidPart();

        var message = new WebView.RpcRequest
        {
            Namespace = ClientServiceNamespace,
            Guid = guid,
            MethodInvocation = methodInvocation,
            Arguments = args,
            IsOneWay = false
        };

        WebView.RpcResponse result;
        lock (_messageIn)
        {
            _messageOut.Add(message);

            // The deadline is fixed once, so time spent skipping stale replies uses the same
            // budget; after 3 minutes of stale replies only 2 minutes remain.
            var deadline = DateTime.UtcNow + _timeout;
            // Requests on the shared incoming queue wait one at a time; replies left over from
            // earlier requests that timed out are skipped until this request's reply arrives.
            do
            {
                var remaining = deadline - DateTime.UtcNow;
                // BlockingCollection.TryTake throws for negative timeouts other than -1 ms, so an
                // overrun is clamped to zero and becomes an immediate timeout.
                if (remaining < TimeSpan.Zero) remaining = TimeSpan.Zero;
                if (!_messageIn.TryTake(out result, remaining))
                    throw new TimeoutException(String.Format(StringTable.GetString(-417486025),
                        methodInvocation.Name, _timeout.TotalSeconds));
            } while (guid != result.Guid);
        }

        var jResult = JObject.Parse(result.ResultJson);

        if (guid != result.Guid) throw new Exception(StringTable.GetString(-417486317));

        // The value and the exception text come from two properties of the reply object.
        var value = jResult[StringTable.GetString(-417485847)].ToObject<ReturnType>();
        var exStr = jResult[StringTable.GetString(-417485828)].ToObject<string>();

        // A call fails only when the value is null and an exception text is present; a non-null
        // value is returned even if an exception text is also set.
        if (value == null && exStr != null)
            throw new Exception(StringTable.GetString(-417485840) + methodInvocation.Name +
                                StringTable.GetString(-417485872) + exStr + StringTable.GetString(-417504267));

        return value == null ? default(ReturnType) : (ReturnType) value;
    }

    protected void SendNotification(MethodBase methodInvocation, object[] args)
    {
        var guid = _getNewGuidPart();

        var message = new WebView.RpcRequest
        {
            Namespace = ClientServiceNamespace,
            Guid = guid,
            MethodInvocation = methodInvocation,
            Arguments = args,
            IsOneWay = true
        };

        // The call returns as soon as the request is queued.
        _messageOut.Add(message);
    }
}
