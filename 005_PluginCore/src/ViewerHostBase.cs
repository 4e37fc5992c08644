/*
 * Launches an external viewer process, receives its results over a named pipe, and passes
 * successful results to the subclass's validation commands on the UI thread. On start it builds
 * launch arguments that carry a verification GUID. It starts the executable chosen from the
 * project's manufacturer, then listens asynchronously on an inbound pipe whose name includes the
 * same GUID. Each connection yields one line, and the pipe is then re-armed. When the process
 * exits the trigger stops; module changes either restart an exited process or stop the trigger.
 */
using Autodesk.Revit.UI;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Threading;
using PluginCore.Interfaces;
using CalbedexBIM.Properties;
using PluginCore.RPC;
using Newtonsoft.Json.Linq;

internal abstract class ViewerHostBase : IServiceHost
{
    private Process m_process;
    private Guid m_verificationId;
    private NamedPipeServerStream pipeServer;
    private bool m_disposed;

    protected abstract IModelValidationCommands GetValidationCommands();
    protected abstract CADProgramEnum GetProgramKind();

    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern bool SetForegroundWindow(IntPtr hWnd);

    private static readonly object clashMutex = new object();

    /// <summary>
    /// Needs a site, and the site panel gets one chance to grant access. If the validation module
    /// is missing, it throws rather than returning false.
    /// </summary>
    public override bool IsAvailable()
    {
        DialogService2.ParseKind(GetSession().GetProject().GetManufacturer());

        if (!GetSession().HasSite())
        {
            SiteViewPanel.EnsureAccess();

            if (!GetSession().HasSite())
                return false;
        }

        if (!UserSession2.HasCadModule(CADModulesEnum.ModelValidation, true))
            throw new ApplicationException(Resources.IFC_CANNOT_RUN_WITHOUT_MODULE);

        return GetSession().HasSite();
    }

    protected override void OnStart()
    {
        AppLogger.GetInstance().Log(Resources.IFC_TRIGGERS_REGISTERED, null, false, false);
        StartProcess();
    }

    public override void Dispose()
    {
        if (m_process != null && !m_process.HasExited)
        {
            m_process.Kill();
        }

        m_process = null;
        m_disposed = true;
        pipeServer?.Dispose();
        pipeServer = null;
        
        base.Dispose();
    }

    private void StartProcess()
    {
        var arguments = GetProcessArguments();
        // The name uses m_verificationId, which GetProcessArguments creates, so that call must
        // come first. The pipe allows one instance in message mode and is asynchronous so
        // BeginWaitForConnection works.
        var pipeServer = new NamedPipeServerStream($"{Resources.IFC_FIRST_PIPE_NAME}{m_verificationId}", PipeDirection.In, 1, PipeTransmissionMode.Message, PipeOptions.Asynchronous);

        StartJarFile(arguments);
        StartPipeServer(pipeServer);
    }

    private void StartJarFile(string arguments)
    {
        m_process = StartProcess(arguments);
        // Exited only fires when this flag is set.
        m_process.EnableRaisingEvents = true;
        m_process.Exited += (e, a) => StopTrigger();
    }

    private Process StartProcess(string arguments)
    {
        Process process =null;
        DialogService2.DialogKind processor = DialogService2.ParseKind(GetSession().GetProject().GetManufacturer());
        // The file to run depends on the dialog kind parsed from the project manufacturer; shell
        // execute lets Windows resolve it through file associations.
        var startInfo = new ProcessStartInfo(DialogService2.GetKindCaption(processor), arguments)
        {
            UseShellExecute = true
        };
        try
        {
            process = Process.Start(startInfo);
        }
        catch (Win32Exception e)
        {
            // A launch failure shows the error dialog for that kind, then reaches callers as an
            // ApplicationException that wraps the Win32 error.
            DialogService2.ShowErrorDialog(processor);
            throw new ApplicationException(Resources.IFC_ERROR_STARTING_PROCESS, e);
        }
        return process;
    }

    private void StartPipeServer(NamedPipeServerStream pipeServer)
    {
        this.pipeServer = pipeServer;
        pipeServer.BeginWaitForConnection(OnPipeConnection, pipeServer);
    }

    private void OnPipeConnection(IAsyncResult result)
    {
        // After Dispose, a callback returns at once without ending the wait or touching the
        // stream.
        if (!(result.AsyncState is NamedPipeServerStream ps) || m_disposed)
            return;

        ps.EndWaitForConnection(result);

        var streamReader = new System.IO.StreamReader(ps);
        // Only the first line is read. The reader is not disposed, because that would close the
        // pipe.
        var line = streamReader.ReadLine();
        ps.Disconnect();
        // Disconnecting and waiting again before the message is handled frees the single instance
        // slot for the next client right away.
        ps.BeginWaitForConnection(OnPipeConnection, ps);

        // A zero-wait probe: if HandleMessage holds clashMutex, this message is dropped rather
        // than queued. Otherwise the lock is released at once and HandleMessage takes it again on
        // the UI thread.
        if (!Monitor.TryEnter(clashMutex, 0))
            return;

        Monitor.Exit(clashMutex);

        UiDispatcher.ExecuteAfterUI(state =>
        {
            HandleMessage(line);
        }, null);
    }

    private string GetProcessArguments()
    {
        // Made once per instance and reused on restart, so a relaunched process targets the same
        // pipe name.
        if (m_verificationId == Guid.Empty)
        {
            m_verificationId = Guid.NewGuid();
        }

        var programType = GetProgramKind().ToString();
        var divider = "_+_";
        var processId = Process.GetCurrentProcess().Id;
        // For example, kind text Revit and process id 4242 give Revit_+_4242.
        var processName = programType + divider + processId;
        // The root folder is joined to the format resource before formatting; positional arguments
        // 0, 1 and 2 are the site's friendly name, the process name and the GUID.
        var variables = string.Format(GetActiveSession().GetProject().GetFileSystem().GetRootFolder() + Resources.IFC_PROCESS_JAR_PARAMETERS, GetActiveSession().GetSite().GetFriendlyName(), processName, m_verificationId);

        return variables;
    }

    protected void HandleMessage(string response)
    {
        lock (clashMutex)
        {
            var json = JObject.Parse(response);
            // On success the whole raw response goes to Clash and this process's main window comes
            // to the front; any other state shows an info dialog.
            if (json[Resources.IFC_STATE].Value<string>() == Resources.IFC_STATE_SUCCESS)
            {
                GetValidationCommands().Clash(response);
                BringToFront();
                return;
            }

            DialogService2.ShowInfoDialog();
        }
    }

    protected void BringToFront()
    {
        SetForegroundWindow(Process.GetCurrentProcess().MainWindowHandle);
    }

    private void RestartProcess()
    {
        // Acts only on a process that has exited; with no process, or one still running, nothing
        // happens.
        if (m_process == null || !m_process.HasExited)
            return;

        var arguments = GetProcessArguments();
        // Only the process is relaunched; the existing pipe server and GUID stay in use.
        StartJarFile(arguments);
    }

    protected override void OnModulesChanged(StatusEventArgs type)
    {
        base.OnModulesChanged(type);

        // While the validation module stays enabled an exited process is relaunched; if it is
        // turned off, the trigger stops.
        if (GetActiveSession().GetSite().GetEnabledModules().Contains(CADModulesEnum.ModelValidation))
        {
            RestartProcess();
            return;
        }

        StopTrigger();
    }

    protected override void OnSessionBegin()
    {
    }

    protected override void OnSessionEnd()
    {
    }

    protected override void OnIdle()
    {

    }

    protected sealed override void OnViewChanged() { }
    protected sealed override void OnDocumentOpened() { }
    protected override void OnCommandRaised(string message, CommandCatalog.CommandArgs type, int number) { }
    protected override void OnDocumentClosed() { }
    protected override void OnDevLicenseLoad() { }
}
