/*
 * Runs one upload for a document. StartUpload first checks that the controller, its document and
 * the exporter exist and that the subclass allows the upload, then wires handlers onto the
 * controller and starts it with Run. When the controller signals upload completion, the operation
 * prepares, calls the exporter with a view of type T built by the controller, and shows the result
 * on the controller, turning any exception into a failed result. Two lock-free handler lists link
 * the objects: controller refreshes fan out to the completed list, and exporter finish events fan
 * out to the failed list.
 */
using System;
using System.Threading;
using PluginCore.Upload.RPC.Models;

internal abstract partial class ExportOperationBase<T> where T : UploadSession
{
    private readonly UploadExporter exporter;
    private readonly UploadControllerBase controller;
    /// <summary>
    /// Set only in the upload-completed handler; while true, a repeated completion notification is
    /// logged and ignored instead of starting a second export.
    /// </summary>
    private bool isUploading;
    /// <summary>
    /// Invoked on every controller refresh after StartUpload; while an upload runs it also holds
    /// exporter.OnCancelRequested.
    /// </summary>
    private EventHandler<EventArgs> completedHandlers;
    /// <summary>
    /// Invoked when the exporter raises its finished event; StartUpload puts
    /// controller.BlockUploadCancellation in it.
    /// </summary>
    private EventHandler<EventArgs> failedHandlers;
    /// <summary>
    /// Checked last, after the null checks; a false return stops StartUpload and the reason is
    /// logged.
    /// </summary>
    protected abstract bool CanUpload(out string reason);
    protected ExportOperationBase(UploadControllerBase uploadController, UploadExporter uploadExporter)
    {
        controller = uploadController;
        exporter = uploadExporter;
    }

    public void AddCompletedHandler(EventHandler<EventArgs> handler)
    {
        // Lock-free add: combine onto a snapshot and publish it only if the field still holds that
        // snapshot. If another thread changed the field meanwhile, CompareExchange returns the
        // newer list and the loop retries on it, so no concurrent add or remove is lost.
        var current = completedHandlers;
        EventHandler<EventArgs> previous;
        do
        {
            previous = current;
            EventHandler<EventArgs> combined = (EventHandler<EventArgs>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref completedHandlers, combined, previous);
        } while (!ReferenceEquals(current, previous));
    }

    public void RemoveCompletedHandler(EventHandler<EventArgs> handler)
    {
        var current = completedHandlers;
        EventHandler<EventArgs> previous;
        do
        {
            previous = current;
            // Removing a handler that is not in the list leaves the list unchanged, and removing
            // the last handler leaves null, which the invokers guard with ?.Invoke.
            EventHandler<EventArgs> remaining = (EventHandler<EventArgs>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref completedHandlers, remaining, previous);
        } while (!ReferenceEquals(current, previous));
    }

    public void AddFailedHandler(EventHandler<EventArgs> handler)
    {
        var current = failedHandlers;
        EventHandler<EventArgs> previous;
        do
        {
            previous = current;
            EventHandler<EventArgs> combined = (EventHandler<EventArgs>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref failedHandlers, combined, previous);
        } while (!ReferenceEquals(current, previous));
    }

    public void RemoveFailedHandler(EventHandler<EventArgs> handler)
    {
        var current = failedHandlers;
        EventHandler<EventArgs> previous;
        do
        {
            previous = current;
            EventHandler<EventArgs> remaining = (EventHandler<EventArgs>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref failedHandlers, remaining, previous);
        } while (!ReferenceEquals(current, previous));
    }

    public void StartUpload()
    {
        string error;
        // On a failed check the reason is logged, and the method returns before any handler is
        // attached or Run is called.
        if (!CheckPreconditions(out error))
        {
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344134279) + error + (StringResolver.Decode(344090239)), null, false, true);
            return;
        }

        OnUploadStarting();
        // These handlers are attached before controller.Run, so any notification Run raises finds
        // them in place.
        controller.AddRefreshedHandler(delegate (object sender, EventArgs args)
        {
            // Copying the field first means a concurrent removal cannot null it between the check
            // and the call.
            var handlers = completedHandlers;
            handlers?.Invoke(sender, args);
        }
        );
        controller.AddUploadCompletedHandler(delegate
        {
            if (isUploading)
            {
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344134312), null, false, false);
                return;
            }

            string reason;
            // The hook decides whether the upload goes ahead, and its return value also sets the
            // guard, so a refused preparation leaves isUploading false.
            isUploading = TryPrepareUpload(out reason);
            if (!isUploading)
            {
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344134397) + reason + (StringResolver.Decode(344090239)), null, false, false);
                return;
            }

            PluginWeb_ExportResult result = default;
            try
            {
                result = ExecuteUpload();
            }
            catch (Exception ex)
            {
                // An exporter exception is logged and replaced by a FAILED result with a
                // translated message, so a result is still shown and the guard is still cleared.
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344133899) + ex.Message, ex, false, true);
                result = PluginWeb_ExportResult.Failed(ExportStatus.FAILED, SettingsCatalog.Translate(StringResolver.Decode(344071471)), string.Empty, false, string.Empty);
            }

            controller.ShowExportResult(result, ModalWindowManager.LoadMode.Static);
            isUploading = false;
            LogUploadResult(result);
        }
        );
        AddFailedHandler(controller.BlockUploadCancellation);
        controller.Run();
    }

    protected virtual void OnUploadStarting()
    {
        ErrorLogger.GetInstance().Log(StringResolver.Decode(344134134), null, false, true);
    }

    protected virtual bool TryPrepareUpload(out string reason)
    {
        ErrorLogger.GetInstance().Log(StringResolver.Decode(344133658), null, false, true);
        // The default prepares nothing and always succeeds; StartUpload reads the reason only when
        // the result is false.
        reason = (StringResolver.Decode(344133685));
        return true;
    }

    protected virtual void LogUploadResult(PluginWeb_ExportResult result)
    {
        // A null result passes a null status, which string.Format renders as empty text.
        ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344133671), (result != null) ? new ExportStatus?(result.Status) : default(ExportStatus?)), null, false, true);
    }

    protected virtual void OnUploadFailed(PluginWeb_ExportResult result)
    {
        // Logs the status and message, each null when result is null, then sets the exporter's
        // cancelled flag to false.
        ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344133705), (result != null) ? new ExportStatus?(result.Status) : default(ExportStatus?), (result != null) ? (result.Message) : (default)), null, false, true);
        exporter.SetCancelled(false);
    }

    private void SubscribeExporter()
    {
        // Intermediate results go straight to the controller's page, and finish events fan out to
        // the failed list; completed-list invocations reach the exporter's cancel handler.
        exporter.AddResultHandler(OnExportResult);
        exporter.AddFinishedHandler(delegate (object sender, EventArgs args)
        {
            var handlers = failedHandlers;
            handlers?.Invoke(sender, args);
        }
        );
        AddCompletedHandler(exporter.OnCancelRequested);
    }

    private void UnsubscribeExporter()
    {
        exporter.RemoveResultHandler(OnExportResult);
        RemoveCompletedHandler(exporter.OnCancelRequested);
    }

    private void OnExportResult(object sender, EventArgs args)
    {
        if (controller is null)
        {
            return;
        }

        // The cast assumes the exporter raises results with ExportResultEventArgs; any other args
        // type throws InvalidCastException.
        PluginWeb_ExportResult result = ((ExportResultEventArgs)args).GetResult();
        controller.ShowExportResult(result, ModalWindowManager.LoadMode.Static);
    }

    private bool CheckPreconditions(out string error)
    {
        // Checks run in order and the first failure sets the error; the controller is tested
        // before GetDocument is called on it.
        if (controller is null)
        {
            error = StringResolver.Decode(344133770);
            return false;
        }

        if (controller.GetDocument() is null)
        {
            error = StringResolver.Decode(344133822);
            return false;
        }

        if (exporter is null)
        {
            error = StringResolver.Decode(344133842);
            return false;
        }

        return CanUpload(out error);
    }

    /// <summary>
    /// Runs the exporter on a view of type T that the controller builds from its current state,
    /// with the exporter's results, end and cancellation tied to the page while it runs.
    /// </summary>
    private PluginWeb_ExportResult ExecuteUpload()
    {
        SubscribeExporter();
        try
        {
            return exporter.ExecuteUpload(controller.CreateView<T>());
        }
        finally
        {
            // Runs even when the exporter throws, so the handlers are detached before the catch in
            // StartUpload builds the failed result.
            UnsubscribeExporter();
        }
    }
}
