using System;
using System.Threading;
using PluginCore.Upload.RPC.Models;

/// <summary>
/// Runs an export through its view and host and reports when it starts and completes
/// </summary>
internal abstract partial class ExportCommand<TModel> where TModel : IExportModel
{
    private readonly ExportHost m_host;
    private readonly ExportView m_view;
    private bool runsProcess;
    private EventHandler<EventArgs> m_started;
    private EventHandler<EventArgs> m_completed;

    protected abstract bool TryGetPrerequisites(out string message);

    /// <summary>
    /// Initializes a new instance of the ExportCommand class
    /// </summary>
    /// <param name="view">the export view that runs the process</param>
    /// <param name="host">the host that is told about the process</param>
    protected ExportCommand(ExportView view, ExportHost host)
    {
        m_view = view;
        m_host = host;
    }

    /// <summary>
    /// Add a handler that is called when the process starts
    /// </summary>
    public void AddStarted(EventHandler<EventArgs> handler)
    {
        // Handlers are combined with a compare-and-swap loop, so concurrent adds and removes are
        // not lost; the loop retries whenever another thread changed the field in between.
        EventHandler<EventArgs> current = m_started;
        EventHandler<EventArgs> previous;
        do
        {
            previous = current;
            var combined = (EventHandler<EventArgs>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref m_started, combined, previous);
        } while (!ReferenceEquals(current, previous));
    }

    /// <summary>
    /// Remove a handler that is called when the process starts
    /// </summary>
    public void RemoveStarted(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> current = m_started;
        EventHandler<EventArgs> previous;
        do
        {
            previous = current;
            // Removing a handler that was never added leaves the list unchanged, and removing the
            // last one sets the field to null.
            var remaining = (EventHandler<EventArgs>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref m_started, remaining, previous);
        } while (!ReferenceEquals(current, previous));
    }

    /// <summary>
    /// Add a handler that is called when the process completes
    /// </summary>
    public void AddCompleted(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> current = m_completed;
        EventHandler<EventArgs> previous;
        do
        {
            previous = current;
            var combined = (EventHandler<EventArgs>)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange(ref m_completed, combined, previous);
        } while (!ReferenceEquals(current, previous));
    }

    /// <summary>
    /// Remove a handler that is called when the process completes
    /// </summary>
    public void RemoveCompleted(EventHandler<EventArgs> handler)
    {
        EventHandler<EventArgs> current = m_completed;
        EventHandler<EventArgs> previous;
        do
        {
            previous = current;
            var remaining = (EventHandler<EventArgs>)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange(ref m_completed, remaining, previous);
        } while (!ReferenceEquals(current, previous));
    }

    /// <summary>
    /// Check the setup, hook up the view and begin the export process
    /// </summary>
    public void Execute()
    {
        string message;
        // A setup problem is logged and Execute returns before anything is hooked up to the view.
        if (!checkSetup(out message))
        {
            AppLogging.bpv().bpz(
                "File processing cannot continue due to a problem detected in web setup: " + message + "\n", null, false, true);
            return;
        }

        OnPrepare();

        m_view.kpm(new EventHandler((sender, args) =>
        {
            // The field is copied once so a handler removed on another thread between the null
            // check and the call cannot cause a null reference.
            EventHandler<EventArgs> handler = m_started;
            if (handler == null)
                return;
            handler(sender, args);
        }));

        m_view.kpk(new EventHandler((sender, args) =>
        {
            // A completion that arrives while a process is still marked as running is only logged
            // and otherwise ignored.
            if (runsProcess)
            {
                AppLogging.bpv().bpz("Process ended but runsProcess flag is " + runsProcess + " - this is a possible error", null, false, false);
                return;
            }

            string reason;
            runsProcess = testForExportAbilities(out reason);
            if (!runsProcess)
            {
                AppLogging.bpv().bpz("The export cannot be processed: " + reason + "\n", null, false, false);
                return;
            }

            PluginWeb_ExportResult result = null;

            try
            {
                // Any exception from the export is turned into a failed result, so the view always
                // receives a result.
                var returnResult = lnu();
                result = returnResult;
            }
            catch (Exception ex)
            {
                AppLogging.bpv().bpz("Error in getting result: " + ex.Message, ex, false, true);
                result = PluginWeb_ExportResult.Failed(
                    ExportStatus.FAILED, MessageFactory.kcj("There was an unexpected error with the export process"), string.Empty, false, string.Empty);
            }

            m_view.kqd(result, Sources.SourceKind.Static);

            // The flag is cleared only after the view has the result, so a further completion
            // arriving during kqd is ignored as still running.
            runsProcess = false;

            LogResult(result);
        }));

        // Each call to Execute adds this handler again, so calling it twice makes kqc run twice
        // per completion.
        AddCompleted(m_view.kqc);

        // begin the export process
        m_view.clx();
    }

    /// <summary>
    /// Called before the view is hooked up; logs by default
    /// </summary>
    protected virtual void OnPrepare()
    {
        AppLogging.bpv().bpz("Creating the file - this would override the normal method and allow creation in a simpler way", null, false, true);
    }

    /// <summary>
    /// Test the location of where you're exporting to
    /// </summary>
    /// <returns>true when the export may go on</returns>
    protected virtual bool testForExportAbilities(out string message)
    {
        AppLogging.bpv().bpz("Test Directory - this would override the normal method and allow the most recent file to be published", null, false, true);
        message = "Could not write to the file directory";
        // The default lets the export go on; the message is only used when an override returns
        // false.
        return true;
    }

    // argument is the export result
    protected virtual void LogResult(PluginWeb_ExportResult result)
    {
        AppLogging.bpv().bpz(string.Format("notify - this would override the normal method and allow notification to the user when the process is complete (successful or not)" +
            "(show links here) : " + "export task result: {0}", result?.Status), null, false, true);
    }

    // argument is the export result
    protected virtual void LogFailure(PluginWeb_ExportResult result)
    {
        AppLogging.bpv().bpz(string.Format("finish process - this would override the normal method and allow notification to the user when upload is complete" +
            "(show links here): " + "upload task status: {0}\n\tresult message: {1}", result?.Status, result?.Message), null, false, true);
        m_host.gbs(false);
    }

    /// <summary>
    /// Create event listeners for message
    /// </summary>
    private void createEventListeners()
    {
        m_host.gap(new EventHandler<ExportEventArgs>(controller_EventExportResultSet));

        m_host.gar(new EventHandler<EventArgs>((object sender, EventArgs e) =>
        {
            // The field is copied once so a handler removed on another thread cannot be called as
            // null.
            EventHandler<EventArgs> handler = m_completed;
            if (handler != null)
                handler(sender, e);
        }));

        AddStarted(m_host.gbj);
    }

    private void removeEventListeners()
    {
        m_host.gaq(new EventHandler<ExportEventArgs>(controller_EventExportResultSet));
        RemoveStarted(m_host.gbj);
    }

    private void controller_EventExportResultSet(object sender, EventArgs args)
    {
        if (m_view == null)
            return;

        // The cast throws if the arguments are not ExportEventArgs.
        PluginWeb_ExportResult result = ((ExportEventArgs)args).eci();

        m_view.kqd(result, Sources.SourceKind.Static);
    }

    /// <summary>
    /// Check that the view, its model and the host are there, then the prerequisites
    /// </summary>
    private bool checkSetup(out string message)
    {
        if (m_view == null)
        {
            message = "The export view is not available";
            return false;
        }

        if (m_view.cma() == null)
        {
            message = "The export view has no model";
            return false;
        }

        if (m_host == null)
        {
            message = "The export host is not available";
            return false;
        }

        return TryGetPrerequisites(out message);
    }
}
