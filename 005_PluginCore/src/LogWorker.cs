using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

internal sealed class LogWorker
{
    private CancellationToken cancellationToken;

    private BlockingCollection<ServiceWebView.PendingCall> queue;

    private Action<string> log;

    private Action<string, Exception> logError;

    public LogWorker(CancellationToken cancellationToken, BlockingCollection<ServiceWebView.PendingCall> queue, Action<string> log, Action<string, Exception> logError)
    {
        this.cancellationToken = cancellationToken;
        this.queue = queue;
        this.log = log;
        this.logError = logError;
    }

    /// <summary>
    /// Consumer loop for the request queue; it runs until the token is cancelled or the queue's
    /// Take throws OperationCanceledException.
    /// </summary>
    public void Run()
    {
        Thread.CurrentThread.Name = StringTable.cxg(-417487597);
        while (true)
        {
            try
            {
                ServiceWebView.PendingCall request = queue.Take(cancellationToken);
                // Take can return an item just as cancellation arrives; the check stops the loop
                // without logging that item.
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }
                // MaxDepth 128 caps how deep serialization goes into the request body; deeper data
                // throws, and the general catch below logs it so the loop keeps running.
                string json = JsonConvert.SerializeObject((object)request.Arguments, new JsonSerializerSettings()
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(), MaxDepth = 128
                });
                string methodName = TypeScriptNameHelper.ToCamelCaseName(request.Method.Name, true);
                // The log line is built from eleven pieces: fixed text between the request fields,
                // the camel-cased method name, the JSON body and one of two texts picked by IsSynchronous.
                string[] parts = new string[11];
                parts[0] = StringTable.cxg(-417487503);
                parts[1] = request.ServiceNamespace;
                parts[2] = StringTable.cxg(-417487186);
                parts[3] = request.CommandName;
                parts[4] = StringTable.cxg(-417510832);
                parts[5] = methodName;
                parts[6] = StringTable.cxg(-417487173);
                parts[7] = json;
                parts[8] = StringTable.cxg(-417487230);
                if (request.IsSynchronous)
                {
                    parts[9] = StringTable.cxg(-417498080);
                }
                else
                {
                    parts[9] = StringTable.cxg(-417498059);
                }
                parts[10] = StringTable.cxg(-417500218);
                log(string.Concat(parts));
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception ex)
            {
                logError(StringTable.cxg(-417487212), ex);
            }
        }
    }
}
