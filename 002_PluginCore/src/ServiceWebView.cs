/*
 * Hosts a WebView2 browser control that passes messages between page script and .NET service
 * objects. Construction captures the UI synchronization context and starts an asynchronous setup.
 * That setup creates the browser environment, exposes a host-state object to script and starts two
 * background worker threads fed by blocking queues. Incoming web messages are split on '@' and
 * then do one of four things: complete a service binding, deliver a command reply to that
 * binding's reply queue, raise the Ready event, or go into the queue for the request worker.
 * Workers send script back through PostScript, which posts onto the captured UI context, and
 * GetServiceAsync and the CompleteInvocation message may arrive in either order.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Web.WebView2.Core;

[ComVisible(false)]
public sealed class ServiceWebView : Microsoft.Web.WebView2.Wpf.WebView2
{
    /// <summary>
    /// Raw web messages that the message handler does not consume itself; unbounded and drained by
    /// the JobWorker thread.
    /// </summary>
    private BlockingCollection<string> mPendingRequestsQueue;
    private System.Threading.CancellationTokenSource mPendingRequestsQueueWatcherCancellation;
    /// <summary>
    /// Service bindings keyed by client service namespace; a key holds either a real ServiceBinding
    /// or a PlaceholderBinding recording that CompleteInvocation arrived before GetServiceAsync.
    /// </summary>
    private ConcurrentDictionary<string, BindingSlot> mRevitCommandsExecutionSyncContext;
    /// <summary>
    /// Command modules added through RegisterService, keyed by their commands namespace and shared
    /// with the JobWorker thread.
    /// </summary>
    private ConcurrentDictionary<string, MessageEnvelope<CommandModuleBase, object>> JavascriptInjectedCommandsNamespace;
    /// <summary>
    /// Calls from service clients to the LogQueueWorker thread; capacity 1, so a second Add blocks
    /// until the worker has taken the first item.
    /// </summary>
    private BlockingCollection<PendingCall> mRevitCommandsExecutionQueue;
    private System.Threading.CancellationTokenSource mRevitCommandsExecutionQueueWatcherCancellation;
    /// <summary>
    /// Captured in the constructor; PostScript posts every script through this context.
    /// </summary>
    private System.Threading.SynchronizationContext uiDispatcherThread;
    private string dataFolder;
    private System.EventHandler EvtNavigationCompleted;
    private System.EventHandler EvtReady;
    private System.EventHandler<double> EvtScaleChanged;
    /// <summary>
    /// Setup task started by the constructor; Dispose waits on it before stopping the workers.
    /// </summary>
    private Task initializationTask;

    static ServiceWebView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ServiceWebView), new FrameworkPropertyMetadata(typeof(ServiceWebView)));
    }

    /// <summary>
    /// Must run on a thread with a current SynchronizationContext, normally the WPF UI thread,
    /// because PostScript posts to the captured value.
    /// </summary>
    public ServiceWebView(CadProgram host, string hostVersion, Action<string, Exception> onException = null, bool? openDevTools = default)
    {
        // The field is still unset here, so the decoded default is stored. Task_initailize reads
        // the folder before its first await, which means inside this constructor, so SetDataFolder
        // called afterwards does not change this instance's user data folder.
        if (string.IsNullOrWhiteSpace(GetDataFolder())) SetDataFolder(StringResolver.Decode(344067043));
        mPendingRequestsQueue = new BlockingCollection<string>();
        mRevitCommandsExecutionQueue = new BlockingCollection<PendingCall>(1);
        mRevitCommandsExecutionSyncContext = new ConcurrentDictionary<string, BindingSlot>();
        JavascriptInjectedCommandsNamespace = new ConcurrentDictionary<string, MessageEnvelope<CommandModuleBase, object>>();
        uiDispatcherThread = System.Threading.SynchronizationContext.Current;
        initializationTask = Task_initailize(host, hostVersion, openDevTools, onException);
    }

    public string GetDataFolder()
    {
        return dataFolder;
    }

    public void SetDataFolder(string folder)
    {
        dataFolder = folder;
    }

    /// <summary>
    /// Adds a handler without a lock: the combined delegate is swapped in only if the field still
    /// holds the value read, and the loop retries when another thread changed it in between.
    /// </summary>
    public void AddNavigationCompleted(EventHandler handler)
    {
        EventHandler current = EvtNavigationCompleted;
        EventHandler previous;
        do
        {
            previous = current;
            EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref EvtNavigationCompleted, combined, previous);
        }
        while (current != previous);
    }

    /// <summary>
    /// Removal uses the same retry loop; removing a handler that was never added leaves the
    /// invocation list unchanged.
    /// </summary>
    public void RemoveNavigationCompleted(EventHandler handler)
    {
        EventHandler current = EvtNavigationCompleted;
        EventHandler previous;
        do
        {
            previous = current;
            EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref EvtNavigationCompleted, remaining, previous);
        }
        while (current != previous);
    }

    public void AddReady(EventHandler handler)
    {
        EventHandler current = EvtReady;
        EventHandler previous;
        do
        {
            previous = current;
            EventHandler combined = (EventHandler)Delegate.Combine(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref EvtReady, combined, previous);
        }
        while (current != previous);
    }

    public void RemoveReady(EventHandler handler)
    {
        EventHandler current = EvtReady;
        EventHandler previous;
        do
        {
            previous = current;
            EventHandler remaining = (EventHandler)Delegate.Remove(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref EvtReady, remaining, previous);
        }
        while (current != previous);
    }

    public void AddScaleChanged(EventHandler<double> handler)
    {
        EventHandler<double> HandlerScale = EvtScaleChanged;
        EventHandler<double> TempScale;
        do
        {
            TempScale = HandlerScale;
            EventHandler<double> NewWatcher = (EventHandler<double>)Delegate.Combine(TempScale, handler);
            HandlerScale = System.Threading.Interlocked.CompareExchange<EventHandler<double>>(ref EvtScaleChanged, NewWatcher, TempScale);
        }
        while (HandlerScale != TempScale);
    }

    public void RemoveScaleChanged(EventHandler<double> handler)
    {
        EventHandler<double> HandlerScale = EvtScaleChanged;
        EventHandler<double> TempScale;
        do
        {
            TempScale = HandlerScale;
            EventHandler<double> NewWatcher = (EventHandler<double>)Delegate.Remove(TempScale, handler);
            HandlerScale = System.Threading.Interlocked.CompareExchange<EventHandler<double>>(ref EvtScaleChanged, NewWatcher, TempScale);
        }
        while (HandlerScale != TempScale);
    }

    private void Task_stopPendingRequestsQueueWatcher()
    {
        mPendingRequestsQueueWatcherCancellation?.Cancel();
        mPendingRequestsQueueWatcherCancellation?.Dispose();
        mPendingRequestsQueueWatcherCancellation = null;
    }

    private void Task_startPendingRequestsQueueWatcher(Action<string, Exception> onException)
    {
        // Stopping first cancels and disposes any previous token source, so a repeated start
        // cancels the earlier worker instead of leaving it running.
        Task_stopPendingRequestsQueueWatcher();
        mPendingRequestsQueueWatcherCancellation = new System.Threading.CancellationTokenSource();
        // The worker receives the registered command modules, the raw message queue and PostScript
        // for sending script back to the page.
        Thread requestsWatcherThread = new Thread(new ThreadStart(new JobWorker(mPendingRequestsQueueWatcherCancellation.Token, JavascriptInjectedCommandsNamespace, mPendingRequestsQueue, new Action<string>(this.PostScript), onException).RunLoop));
        // A background thread does not keep the process alive at shutdown.
        requestsWatcherThread.IsBackground = true;
        requestsWatcherThread.Start();
    }

    private void Task_stopRevitCommandsExecutionQueueWatcher()
    {
        mRevitCommandsExecutionQueueWatcherCancellation?.Cancel();
        mRevitCommandsExecutionQueueWatcherCancellation?.Dispose();
        mRevitCommandsExecutionQueueWatcherCancellation = null;
    }

    private void Task_startRevitCommandsExecutionQueueWatcher(Action<string, Exception> onException)
    {
        Task_stopRevitCommandsExecutionQueueWatcher();
        mRevitCommandsExecutionQueueWatcherCancellation = new System.Threading.CancellationTokenSource();
        // This worker reads the PendingCall queue shared with service clients and likewise answers
        // through PostScript.
        Thread eventsWatcherThread = new Thread(new ThreadStart(new LogQueueWorker(mRevitCommandsExecutionQueueWatcherCancellation.Token, mRevitCommandsExecutionQueue, new Action<string>(this.PostScript), onException).ProcessQueue));
        eventsWatcherThread.IsBackground = true;
        eventsWatcherThread.Start();
    }

    protected override async void Dispose(bool disposing)
    {
        try
        {
            // Waiting for setup first ensures the watchers it starts exist before they are
            // stopped; setup failures are ignored so disposal still proceeds.
            await initializationTask;
        }
        catch (Exception)
        {
        }
        Task_stopPendingRequestsQueueWatcher();
        Task_stopRevitCommandsExecutionQueueWatcher();
        base.Dispose(disposing);
    }

    private void Task_coreWebView2_WebMessageReceived(object sender, Microsoft.Web.WebView2.Core.CoreWebView2WebMessageReceivedEventArgs b)
    {
        // Messages have the form kind@arg1@arg2; for example "RevitCommandCompleted@ns@name@value"
        // splits into four parts.
        string json = b.TryGetWebMessageAsString();
        string[] args = json.Split(new char[]
        {
            '@'
        });
        string messageKind = args[0];
        // CompleteInvocation@namespace completes the binding if GetServiceAsync already created
        // it. If no binding exists, it stores a placeholder so the later GetServiceAsync completes
        // at once. If a placeholder is already stored, the message changes nothing.
        if (messageKind.Equals("CompleteInvocation"))
        {
            string clientServiceNamespace = args[1];
            BindingSlot slot;
            if (mRevitCommandsExecutionSyncContext.TryGetValue(clientServiceNamespace, out slot))
            {
                if (!slot.IsPlaceholder())
                {
                    // Complete does nothing once the task has finished, so a repeated
                    // CompleteInvocation for the same namespace has no further effect.
                    slot.Complete();
                    return;
                }
            }
            else
            {
                mRevitCommandsExecutionSyncContext[clientServiceNamespace] = new PlaceholderBinding();
            }
        }
        else
        {
            // RevitCommandCompleted@namespace@name@value wraps the reply and adds it to that
            // binding's reply queue; with no binding for the namespace the reply is dropped.
            if (messageKind.Equals("RevitCommandCompleted"))
            {
                string clientServiceNamespace = args[1];
                string name = args[2];
                string value = args[3];
                BindingSlot waitRes;
                if (mRevitCommandsExecutionSyncContext.TryGetValue(clientServiceNamespace, out waitRes))
                {
                    ReplyMessage ev = new ReplyMessage
                    {
                        RequestId = clientServiceNamespace,
                        Name = name,
                        Value = value
                    };
                    // The reply queue has capacity 1, so this blocks the calling thread until the
                    // service client has taken the previous reply.
                    waitRes.Replies.Add(ev);
                    return;
                }
            }
            else
            {
                if (messageKind.Equals("WindowExceptionCaptured"))
                {
                    // WindowExceptionCaptured raises the Ready event with null arguments.
                    EvtReady?.Invoke(this, null);
                    return;
                }
                // Any other kind is queued whole for the request worker thread.
                mPendingRequestsQueue.Add(json);
            }
        }
    }

    public void PostScript(string script)
    {
        // Post returns at once and the script runs later on the UI context, so worker threads may
        // call this.
        uiDispatcherThread.Post(new SendOrPostCallback(Task_executeScriptAsync), script);
    }

    private bool AreDevToolsAllowed()
    {
        return false;
    }

    private async Task Task_initailize(CadProgram host, string hostVersion, bool? openDevTools, Action<string, Exception> onException)
    {
        CreationProperties = null;
        // A no-op default lets the workers report errors without null checks.
        onException = onException ?? ((message, exception) => { });
        // User data sits under LocalApplicationData, a decoded subfolder and the data folder name;
        // CreateAsync gets no browser folder or options.
        string userDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StringResolver.Decode(344125811), GetDataFolder());
        CoreWebView2Environment environment = await CoreWebView2Environment.CreateAsync(null, userDataFolder, null);
        await EnsureCoreWebView2Async(environment);
        CoreWebView2.NavigationCompleted += Task_coreWebView2_NavigationCompleted;
        CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
        // The object is exposed to page script as a host object; WebView2 host objects must be
        // COM-visible, and WebviewState carries ComVisible with an AutoDual class interface.
        CoreWebView2.AddHostObjectToScript(StringResolver.Decode(344125799), new WebviewState
        {
            WebViewHost = host.Name,
            WebViewHostVersion = hostVersion
        });
        CoreWebView2.Settings.AreHostObjectsAllowed = true;
        CoreWebView2.Settings.IsScriptEnabled = true;
        CoreWebView2.Settings.IsWebMessageEnabled = true;
        // The devtools window opens only when AreDevToolsAllowed returns true and the caller
        // passed true; the same check also sets devtools and the default context menu.
        bool openDevToolsWindow = AreDevToolsAllowed() && openDevTools.GetValueOrDefault();
        CoreWebView2.Settings.AreDevToolsEnabled = AreDevToolsAllowed();
        CoreWebView2.Settings.AreDefaultContextMenusEnabled = AreDevToolsAllowed();
        // Exceptions from these setters are swallowed so that setup continues when a setting
        // cannot be applied.
        try
        {
            CoreWebView2.Settings.IsPasswordAutosaveEnabled = true;
            CoreWebView2.Settings.IsGeneralAutofillEnabled = true;
        }
        catch (Exception)
        {
        }
        try
        {
            CoreWebView2.Settings.IsZoomControlEnabled = false;
            CoreWebView2.Settings.IsPinchZoomEnabled = false;
            CoreWebView2.Settings.IsSwipeNavigationEnabled = false;
        }
        catch (Exception)
        {
        }
        // Both workers run before the message handler is attached, so the first web message
        // already has consumers.
        Task_startPendingRequestsQueueWatcher(onException);
        Task_startRevitCommandsExecutionQueueWatcher(onException);
        WebMessageReceived += Task_coreWebView2_WebMessageReceived;
        if (openDevToolsWindow)
        {
            CoreWebView2.OpenDevToolsWindow();
        }
    }

    /// <summary>
    /// Removes every binding and placeholder; a later GetServiceAsync then creates a fresh binding
    /// that waits for a new CompleteInvocation.
    /// </summary>
    public void ClearBindings()
    {
        mRevitCommandsExecutionSyncContext.Clear();
    }

    /// <summary>
    /// Returns a task that completes with the service client once the page sends CompleteInvocation
    /// for its namespace. The namespace comes from a fresh instance. If a real binding already
    /// exists, that binding's task is returned and the new instance is discarded. A namespace must
    /// map to one client type, because the stored binding is cast to ServiceBinding of the
    /// requested type.
    /// </summary>
    public Task<ClientServiceType> GetServiceAsync<ClientServiceType>() where ClientServiceType : ServiceClientBase, new()
    {
        ClientServiceType service = new ClientServiceType();
        string clientServiceNamespace = service.ClientServiceNamespace;
        BindingSlot slot;
        if (mRevitCommandsExecutionSyncContext.TryGetValue(clientServiceNamespace, out slot))
        {
            // CompleteInvocation came first: the placeholder is replaced and completed at once, so
            // the returned task has already finished.
            if (slot.IsPlaceholder())
            {
                slot = this.CreateServiceBinding<ClientServiceType>(service);
                mRevitCommandsExecutionSyncContext[clientServiceNamespace] = slot;
                slot.Complete();
                return ((ServiceBinding<ClientServiceType>)slot).Completion.Task;
            }
        }
        else
        {
            slot = this.CreateServiceBinding<ClientServiceType>(service);
            mRevitCommandsExecutionSyncContext[clientServiceNamespace] = slot;
        }
        return ((ServiceBinding<ClientServiceType>)slot).Completion.Task;
    }

    private BindingSlot CreateServiceBinding<ClientServiceType>(ClientServiceType service) where ClientServiceType : ServiceClientBase
    {
        // The reply queue has capacity 1 and is shared by the client and the message handler; the
        // client also receives the shared execution queue for its calls.
        TaskCompletionSource<ClientServiceType> completion = new TaskCompletionSource<ClientServiceType>();
        BlockingCollection<ReplyMessage> replies = new BlockingCollection<ReplyMessage>(1);
        service.Initialize(mRevitCommandsExecutionQueue, replies);
        return new ServiceBinding<ClientServiceType>
        {
            Replies = replies,
            Value = service,
            Completion = completion
        };
    }

    /// <summary>
    /// Throws when the commands namespace is already registered; TryRegisterService returns false
    /// instead.
    /// </summary>
    public void RegisterService<ServiceCommandsType>(ServiceCommandsType commands) where ServiceCommandsType : CommandModuleBase
    {
        string commandsNamespace = commands.CommandsNamespace;
        if (JavascriptInjectedCommandsNamespace.ContainsKey(commandsNamespace))
        {
            throw new Exception("You cannot extend the API with commands namespace ('" + commandsNamespace + "') registered multiple times");
        }
        MessageEnvelope<CommandModuleBase, object> entry = new MessageEnvelope<CommandModuleBase, object>(commands, new EmptyStringConverter());
        JavascriptInjectedCommandsNamespace[commandsNamespace] = entry;
    }

    public bool TryRegisterService<ServiceCommandsType>(ServiceCommandsType commands) where ServiceCommandsType : CommandModuleBase
    {
        string commandsNamespace = commands.CommandsNamespace;
        if (!JavascriptInjectedCommandsNamespace.ContainsKey(commandsNamespace))
        {
            RegisterService(commands);
            return true;
        }
        return false;
    }

    private void Task_executeScriptAsync(object a)
    {
        // The task from ExecuteScriptAsync is not awaited, so the script result is discarded.
        ExecuteScriptAsync((string)a);
    }

    private void Task_coreWebView2_NavigationCompleted(object a, CoreWebView2NavigationCompletedEventArgs b)
    {
        CoreWebView2NavigationCompletedEventArgs e = b;
        // NavigationCompleted is raised only when navigation failed; successful navigations raise
        // nothing here.
        if (!e.IsSuccess)
        {
            EventHandler handlerNavigation = EvtNavigationCompleted;
            if (handlerNavigation == null)
            {
                return;
            }
            handlerNavigation(this, null);
        }
    }

    /// <summary>
    /// ToText always yields an empty string. FromObject turns null into an empty string and returns
    /// other values unchanged.
    /// </summary>
    internal sealed class EmptyStringConverter : IValueConverter<object>
    {
        public string ToText(object value)
        {
            return string.Empty;
        }

        public object FromObject(object value)
        {
            return value ?? string.Empty;
        }
    }

    /// <summary>
    /// Binding for a requested service; Completion receives Value on the first Complete call.
    /// </summary>
    private sealed class ServiceBinding<T> : BindingSlot where T : ServiceClientBase
    {
        public TaskCompletionSource<T> Completion;
        public T Value;

        public override bool IsPlaceholder()
        {
            return false;
        }

        public override void Complete()
        {
            if (!Completion.Task.IsCompleted)
            {
                Completion.SetResult(Value);
            }
        }
    }

    /// <summary>
    /// Marks a namespace whose CompleteInvocation arrived before GetServiceAsync; it holds no reply
    /// queue or value.
    /// </summary>
    private sealed class PlaceholderBinding : BindingSlot
    {
        public override bool IsPlaceholder()
        {
            return true;
        }

        public override void Complete()
        {
            // The shown callers check IsPlaceholder before calling Complete, so they do not reach
            // this throw.
            throw new InvalidOperationException(StringResolver.Decode(344125841));
        }
    }

    /// <summary>
    /// Exposed to page script by Task_initailize; InWebView is true by default and the two host
    /// fields are filled from the constructor arguments.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class WebviewState
    {
        public bool InWebView { get; set; } = true;

        public string WebViewHost { get; set; }

        public string WebViewHostVersion { get; set; }
    }

    /// <summary>
    /// Reply delivered by a RevitCommandCompleted message; RequestId holds the service namespace.
    /// </summary>
    internal sealed class ReplyMessage
    {
        public string RequestId;
        public string Name;
        public string Value;
    }

    /// <summary>
    /// Item type of the shared execution queue that service clients receive and the LogQueueWorker
    /// thread reads.
    /// </summary>
    internal sealed class PendingCall
    {
        public string ServiceNamespace;
        public string CommandName;
        public MethodBase Method;
        public object[] Arguments;
        public bool IsSynchronous;
    }

    /// <summary>
    /// Common base of stored bindings; only ServiceBinding sets Replies.
    /// </summary>
    private abstract class BindingSlot
    {
        public BlockingCollection<ReplyMessage> Replies;

        public abstract void Complete();

        public abstract bool IsPlaceholder();
    }
}
