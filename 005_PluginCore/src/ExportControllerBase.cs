/*
 * Runs an export session. Start checks CanStart and, if a check fails, only logs the reason.
 * Otherwise it calls OnBeforeExport, forwards plugin refreshes to the preview handlers, sends
 * files-changed events to OnPublishRequested, adds plugin.BlockCancellation to the export handlers
 * and then calls plugin.bgv(). Each publish request runs gax() under the isUploading guard,
 * publishes the result to the plugin and hands it to ReportResult. Both handler lists are changed
 * only through compare-exchange loops.
 */
using System;
using System.Threading;
using PluginCore.Upload.RPC.Models;

internal abstract partial class ExportControllerBase<T0> where T0 : ExportRequest
{
    /// <summary>
    /// Source of file-result and export-starting events; CanStart refuses to start while it is
    /// null.
    /// </summary>
    private readonly UploadOrchestrator orchestrator;
    private readonly UploadPluginBase plugin;
    /// <summary>
    /// True only while a publish request is being processed; set from ConnectToService's result and
    /// cleared after the result is published.
    /// </summary>
    private bool isUploading;
    /// <summary>
    /// Multicast list invoked on each plugin refresh, null when empty; written only through
    /// AddPreviewHandler and RemovePreviewHandler.
    /// </summary>
    private EventHandler<EventArgs> previewHandlers;
    private EventHandler<EventArgs> exportHandlers;

    /// <summary>
    /// Last check in CanStart, reached only when plugin, its bgy() object and the orchestrator all
    /// exist; its reason is logged when it returns false.
    /// </summary>
    protected abstract bool ValidateSession(out string invalidationReason);
    protected ExportControllerBase(UploadPluginBase plugin, UploadOrchestrator orchestrator)
    {
        this.plugin = plugin;
        this.orchestrator = orchestrator;
    }

    /// <summary>
    /// Adds without a lock: builds a combined delegate from a snapshot and installs it only if the
    /// field still holds that snapshot.
    /// </summary>
    public void AddPreviewHandler(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> eventHandler1 = this.previewHandlers;
        EventHandler<EventArgs> eventHandler2;
        do
        {
            eventHandler2 = eventHandler1;
            EventHandler<EventArgs> eventHandler3 = (EventHandler<EventArgs>)Delegate.Combine((Delegate)eventHandler2, (Delegate)handler);
            // CompareExchange returns the value it found; if another thread changed the field
            // meanwhile, that value differs from the snapshot, so the loop retries with the newer
            // list and no concurrent update is lost.
            eventHandler1 = Interlocked.CompareExchange<EventHandler<EventArgs>>(
                ref this.previewHandlers, eventHandler3, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
    }

    /// <summary>
    /// Same loop with Delegate.Remove, which drops the last matching occurrence and leaves the list
    /// unchanged if the handler is absent; removing the only handler sets the field to null.
    /// </summary>
    public void RemovePreviewHandler(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> eventHandler1 = this.previewHandlers;
        EventHandler<EventArgs> eventHandler2;
        do
        {
            eventHandler2 = eventHandler1;
            EventHandler<EventArgs> eventHandler3 = (EventHandler<EventArgs>)Delegate.Remove((Delegate)eventHandler2, (Delegate)handler);
            eventHandler1 = Interlocked.CompareExchange<EventHandler<EventArgs>>(
                ref this.previewHandlers, eventHandler3, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
    }

    public void AddExportHandler(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> eventHandler1 = this.exportHandlers;
        EventHandler<EventArgs> eventHandler2;
        do
        {
            eventHandler2 = eventHandler1;
            EventHandler<EventArgs> eventHandler3 = (EventHandler<EventArgs>)Delegate.Combine((Delegate)eventHandler2, (Delegate)handler);
            eventHandler1 = Interlocked.CompareExchange<EventHandler<EventArgs>>(
                ref this.exportHandlers, eventHandler3, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
    }

    public void RemoveExportHandler(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> eventHandler1 = this.exportHandlers;
        EventHandler<EventArgs> eventHandler2;
        do
        {
            eventHandler2 = eventHandler1;
            EventHandler<EventArgs> eventHandler3 = (EventHandler<EventArgs>)Delegate.Remove((Delegate)eventHandler2, (Delegate)handler);
            eventHandler1 = Interlocked.CompareExchange<EventHandler<EventArgs>>(
                ref this.exportHandlers, eventHandler3, eventHandler2);
        }
        while (eventHandler1 != eventHandler2);
    }

    public void Start()
    {
        if (!this.CanStart(out string cur))
        {
            AppLogger.GetInstance().Log("Upload is blocked because: " + cur + ".", (Exception)null, 
                false, true);
            return;
        }
        this.OnBeforeExport();
        this.plugin.AddRefreshed((EventHandler)((s, e) =>
        {
            // Copying the field to a local first means a concurrent removal between the null check
            // and the call cannot lead to invoking null.
            EventHandler<EventArgs> handlers = this.previewHandlers;
            if (handlers == null)
                return;
            handlers((object)s, e);
        }));
        this.plugin.AddFilesChanged(new EventHandler(this.OnPublishRequested));
        // BlockCancellation then runs every time the export handler list is invoked.
        this.AddExportHandler(new EventHandler<EventArgs>(this.plugin.BlockCancellation));
        this.plugin.bgv();
    }

    private void OnPublishRequested(object sender, EventArgs e)
    {
        // A request arriving while one is in progress is logged and dropped, not queued.
        if (this.isUploading)
        {
            AppLogger.GetInstance().Log(
                "Upload is already in progress, ignoring publish request.", null, false, false);
        }
        else
        {
            // If ConnectToService refuses, the flag stays false, the reason is logged and nothing
            // is published or reported.
            this.isUploading = this.ConnectToService(out string message);
            if (!this.isUploading)
            {
                AppLogger.GetInstance().Log(
                    "Upload is blocked because: " + message + ".", (Exception)null, false, false);
            }
            else
            {
                PluginWeb_ExportResult result3;
                // Any exception from gax() becomes a FAILED result with a localized internal-error
                // message, so a result is still published and the flag cleared.
                try
                {
                    PluginWeb_ExportResult result2 = this.gax();
                    result3 = result2;
                }
                catch (Exception cur)
                {
                    AppLogger.GetInstance().Log("Publish Exception " + cur.Message, cur, false, true);
                    result3 = PluginWeb_ExportResult.Failed(
                        ExportStatus.FAILED, Localizer.dbp("Internal Error during Upload"), string.Empty, false, string.Empty);
                }
                // Publishing comes first, then the guard is cleared, so ReportResult runs with the
                // guard already free.
                this.plugin.PublishExportResult(result3, WindowHost.ClientTarget.Static);
                this.isUploading = false;
                this.ReportResult(result3);
            }
        }
    }

    protected virtual void OnBeforeExport()
    {
        AppLogger.GetInstance().Log(
            "Unsubscribing from UI hooks to prevent UI state updates during upload.", null, false, true);
    }

    /// <summary>
    /// The base version always returns true, so the reason it assigns is not logged; an override
    /// that returns false makes its reason the logged text.
    /// </summary>
    protected virtual bool ConnectToService(out string invalidationReason)
    {
        AppLogger.GetInstance().Log(
            "Subscribing to UI changes to preemptively invalidate this request.", null, false, true);
        invalidationReason = "The selection has changed to an equivalent document.";
        return true;
    }

    /// <summary>
    /// A null result logs an empty status, because string.Format prints a null argument as empty.
    /// </summary>
    protected virtual void ReportResult(PluginWeb_ExportResult result)
    {
        AppLogger.GetInstance().Log(
            string.Format(
                "Automerging upload result: {0}.",
                (object)(result != null ? (ExportStatus?)result.Status : null)
                ), null, false, true);
    }

    protected virtual void ReportFailure(PluginWeb_ExportResult result)
    {
        AppLogger.GetInstance().Log(
            string.Format(
                "Upload resulted in the status: {0}, message: {1}.", 
                (object)(result != null ? (ExportStatus?)result.Status : null), 
                (object)(result != null ? result.Message : null)
                ), null, false, true);

        this.orchestrator.SetCancelled(false);
    }

    /// <summary>
    /// Wires the orchestrator both ways: file results go to OnFileResult, export-starting events
    /// fan out to the export handlers, and orchestrator.OnCancelRequested joins the preview
    /// handlers so each plugin refresh reaches it.
    /// </summary>
    private void SubscribeToOrchestrator()
    {
        this.orchestrator.AddFileResultHandler(new EventHandler<ExportEventArgs>(
            this.OnFileResult));
        this.orchestrator.AddExportStartingHandler((EventHandler<EventArgs>)((object s, EventArgs e) =>
        {
            EventHandler<EventArgs> handlers = this.exportHandlers;
            if (handlers == null) return;
            handlers(s, e);
        }));
        this.AddPreviewHandler(new EventHandler<EventArgs>(this.orchestrator.OnCancelRequested));
    }

    private void UnsubscribeFromOrchestrator()
    {
        // A fresh delegate is enough for removal, because delegates with the same target and
        // method compare equal.
        this.orchestrator.RemoveFileResultHandler(new EventHandler<ExportEventArgs>(
            this.OnFileResult));
        this.RemovePreviewHandler(new EventHandler<EventArgs>(this.orchestrator.OnCancelRequested));
    }

    /// <summary>
    /// Declared with EventArgs yet subscribed as EventHandler&lt;ExportEventArgs&gt;, which
    /// parameter contravariance allows; through that subscription e is typed ExportEventArgs, so
    /// the cast holds.
    /// </summary>
    private void OnFileResult(object sender, EventArgs e)
    {
        if (this.plugin == null)
            return;
        this.plugin.PublishExportResult(((ExportEventArgs)e).GetExportResult(), WindowHost.ClientTarget.Static);
    }

    /// <summary>
    /// Checks run in order and stop at the first missing object, so the reason names only that one.
    /// </summary>
    private bool CanStart(out string reason)
    {
        if (this.plugin == null)
        {
            reason = "the upload framework object is missing";
            return false;
        }
        if (this.plugin.bgy() == null)
        {
            reason = "the revit API object is missing";
            return false;
        }
        if (this.orchestrator == null)
        {
            reason = "the document manager object is missing";
            return false;
        }
        return this.ValidateSession(out reason);
    }
}
