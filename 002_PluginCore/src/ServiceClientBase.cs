/*
 * Sends method calls to a shared queue of pending calls and, for calls that need a result, waits
 * on a shared reply queue for the reply with the same message id. Initialize must run once, before
 * any call, to hand in both queues. CallWithResult tags each call with a fresh id, enqueues it and
 * turns the matching reply's JSON into the requested type or an exception. CallOneWay only
 * enqueues.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

[ComVisible(false)]
public abstract class ServiceClientBase
{
    /// <summary>
    /// Set by Initialize so that a second call throws instead of replacing the queues.
    /// </summary>
    private bool initialized;
    private BlockingCollection<ServiceWebView.PendingCall> pendingCalls;
    private BlockingCollection<ServiceWebView.ReplyMessage> replies;
    public abstract string ClientServiceNamespace { get; }

    private TimeSpan callTimeout = TimeSpan.FromMinutes(5d);
    protected ServiceClientBase()
    {
    }
    internal void Initialize(BlockingCollection<ServiceWebView.PendingCall> calls, BlockingCollection<ServiceWebView.ReplyMessage> replyQueue)
    {
        if (initialized)
        {
            throw new Exception(StringResolver.Decode(344128926));
        }
        pendingCalls = calls;
        replies = replyQueue;
        initialized = true;
    }
    private string NewMessageId()
    {
        // Keeps the first ten characters of the GUID's text, which are eight hex digits, a hyphen
        // and one more digit, as in "3f2a9c1e-4"; replies are matched to calls by this id.
        return Guid.NewGuid().ToString().Substring(0, 10);
    }
    protected ReturnType CallWithResult<ReturnType>(MethodBase b, object[] c)
    {
        string d = NewMessageId();
        ServiceWebView.ReplyMessage item;
        bool replied;
        // Locking the reply queue lets only one caller sharing it enqueue and wait at a time, so
        // callers cannot take each other's replies.
        lock (replies)
        {
            pendingCalls.Add(new ServiceWebView.PendingCall()
            {
                ServiceNamespace = ClientServiceNamespace,
                CommandName = d,
                Method = b,
                Arguments = c,
                IsSynchronous = false
            });
            // Calls wait for their reply one at a time, up to callTimeout (five minutes) in all;
            // replies left over from earlier calls that timed out are skipped. If this call's
            // reply does not arrive, the TimeoutException below is thrown and the queued call
            // stays in pendingCalls.
            DateTime deadline = DateTime.UtcNow + callTimeout;
            do
            {
                TimeSpan remaining = deadline - DateTime.UtcNow;
                // Once the deadline passes, the wait is clamped to zero, so TryTake only checks
                // for a reply that is already queued.
                replied = replies.TryTake(out item, remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero);
            } while (replied && item.Name != d);
        }
        if (replied)
        {
            var result = JObject.Parse(item.Value);
            var Return = result.Value<JToken>(StringResolver.Decode(344128599)).ToObject<ReturnType>();
            var errorMessage = (result.Value<JToken>(StringResolver.Decode(344128578)).ToObject<string>());
            // A null result with a non-null error becomes an exception naming the method. A null
            // result with no error returns default(ReturnType).
            if (Return == null && errorMessage != null)
            {
                throw new Exception(StringResolver.Decode(344128590) + b.Name + StringResolver.Decode(344128622) + errorMessage + StringResolver.Decode(344077387));
            }
            if (Return != null)
            {
                return Return;
            }
            return default(ReturnType);
        }
        // The message carries the method name and the timeout in seconds, which is 300 here.
        throw new TimeoutException(string.Format(StringResolver.Decode(344128649), b.Name, callTimeout.TotalSeconds));
    }
    protected void CallOneWay(MethodBase b, object[] c)
    {
        string messageId = NewMessageId();
        // No reply is awaited here. If a reply with this id arrives, a waiting CallWithResult
        // skips it.
        pendingCalls.Add(new ServiceWebView.PendingCall()
        {
            ServiceNamespace = ClientServiceNamespace,
            CommandName = messageId,
            Method = b,
            Arguments = c,
            IsSynchronous = true
        });
    }
}
