/*
 * Runs an external validator process and receives its messages over an inbound named pipe.
 * BuildArguments creates the pipe id, StartValidator names the pipe after it and passes the same
 * id to the process, and OnConnection then reads one line for each client connection. Each line is
 * posted through ThreadMarshal to HandleMessage, which selects the clashing element via
 * GetValidationCommands and brings the host window to the front. When the process exits, or the
 * site loses the module, the session stops. Dispose kills the process, sets the disposed flag and
 * closes the pipe.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Threading;
using Newtonsoft.Json.Linq;
using PluginCore.Interfaces;
using PluginCore.RPC;

#nullable disable
internal abstract class ModelValidationLauncher : SessionCommandBase
{
    private Process validatorProcess;

    private Guid pipeId;

    private NamedPipeServerStream pipeServer;

    private bool disposed;

    /// <summary>
    /// Static, so it is shared by every launcher instance; HandleMessage holds it while a message
    /// is being handled, and OnConnection probes it to drop lines that arrive during that time.
    /// </summary>
    private static readonly object syncRoot = new object();

    protected abstract IModelValidationCommands GetValidationCommands();

    protected abstract CADProgramEnum GetProgramType();

    [DllImport("user32.dll", EntryPoint = "SetForegroundWindow", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern bool SetForegroundWindow(IntPtr hWnd);

    /// <summary>
    /// Carries one received line from the pipe callback thread to the dispatched call on the
    /// marshalled thread.
    /// </summary>
    private sealed class MessageContext
    {
        public ModelValidationLauncher Owner;

        public string Message;

        internal void Dispatch(object state)
        {
            Owner.HandleMessage(Message);
        }
    }

    /// <summary>
    /// If no site is current, the user is asked to pick a project once, and the method returns
    /// false if there is still no site. A site without module access throws instead of returning
    /// false.
    /// </summary>
    public override bool ShouldStart()
    {
        MessageDialogs.ClassifyText(GetSession().GetProject().TypeName());
        if (!GetSession().HasCurrentSite())
        {
            SiteSelectorPane.ChangeProject();
            if (!GetSession().HasCurrentSite())
            {
                return false;
            }
        }

        if (!AppSession.HasModuleAccess(CADModulesEnum.ModelValidation, true))
        {
            throw new ApplicationException(StringResolver.Decode(344116633));
        }

        return GetSession().HasCurrentSite();
    }

    protected override void OnStart()
    {
        ErrorLogger.GetInstance().Log(StringResolver.Decode(344116690), null, false, false);
        StartValidator();
    }

    /// <summary>
    /// The disposed flag is set before the pipe is disposed, so a connection callback woken by the
    /// disposal either returns at the flag check or hits ObjectDisposedException, and both cases
    /// end quietly.
    /// </summary>
    public override void Dispose()
    {
        if (validatorProcess != null && !validatorProcess.HasExited)
        {
            validatorProcess.Kill();
        }

        validatorProcess = null;
        disposed = true;
        pipeServer?.Dispose();
        pipeServer = null;
        base.Dispose();
    }

    private void StartValidator()
    {
        string arguments = BuildArguments();
        // The name depends on pipeId, which BuildArguments has just set; one instance in message
        // mode with asynchronous waits allows only one client at a time.
        NamedPipeServerStream server = new NamedPipeServerStream(StringResolver.Decode(344116722) + pipeId.ToString(), PipeDirection.In, 1, PipeTransmissionMode.Message, PipeOptions.Asynchronous);
        StartProcess(arguments);
        ListenForMessages(server);
    }

    private void StartProcess(string arguments)
    {
        validatorProcess = LaunchProcess(arguments);
        validatorProcess.EnableRaisingEvents = true;
        // When the validator closes by itself, the whole session stops along with it.
        validatorProcess.Exited += delegate
        {
            Stop();
        };
    }

    private Process LaunchProcess(string arguments)
    {
        Process result = null;
        MessageDialogs.MessageLevel level = MessageDialogs.ClassifyText(GetSession().GetProject().TypeName());
        // The executable comes from a caption looked up for the project's classification, and it
        // is run through the shell with the built argument string.
        ProcessStartInfo startInfo = new ProcessStartInfo(MessageDialogs.GetStatusCaption(level), arguments)
        {
            UseShellExecute = true
        };
        try
        {
            result = Process.Start(startInfo);
        }
        catch (System.ComponentModel.Win32Exception ex)
        {
            MessageDialogs.ShowMessageBox(level);
            throw new ApplicationException(StringResolver.Decode(344116733), ex);
        }

        return result;
    }

    private void ListenForMessages(NamedPipeServerStream server)
    {
        pipeServer = server;
        server.BeginWaitForConnection(OnConnection, server);
    }

    private void OnConnection(IAsyncResult asyncResult)
    {
        MessageContext context = new MessageContext();
        context.Owner = this;
        NamedPipeServerStream server = asyncResult.AsyncState as NamedPipeServerStream;
        // A callback after Dispose returns here without touching the pipe, and no new wait is
        // started, which ends the listening loop.
        if (server == null || disposed)
        {
            return;
        }

        try
        {
            server.EndWaitForConnection(asyncResult);
        }
        catch (ObjectDisposedException)
        {
            return;
        }

        StreamReader streamReader = new StreamReader(server);
        context.Message = streamReader.ReadLine();
        // The pipe is disconnected and re-armed before dispatch, so the next client can connect
        // while this line is being handled; only the first line of each connection is read.
        server.Disconnect();
        server.BeginWaitForConnection(OnConnection, server);
        // A zero timeout means that a line arriving while HandleMessage holds the lock is dropped.
        // The lock is released again at once, so the check only reflects that moment.
        if (!Monitor.TryEnter(syncRoot, 0))
        {
            return;
        }

        Monitor.Exit(syncRoot);
        ThreadMarshal.PostWithState(new Action<object>(context.Dispatch), null);
    }

    private string BuildArguments()
    {
        if (pipeId == Guid.Empty)
        {
            pipeId = Guid.NewGuid();
        }

        CADProgramEnum program = GetProgramType();
        string programName = program.ToString();
        string separator = StringResolver.Decode(344075404);
        int processId = Process.GetCurrentProcess().Id;
        // With a host process id of 4321 the caller becomes the program enum's name, the decoded
        // separator and "4321"; the project id, caller and pipe id then fill placeholders 0, 1 and
        // 2 of the format.
        string caller = programName + separator + processId.ToString();
        return string.Format(GetCurrentSession().GetProject().PrimaryFormat().GetGroup() + StringResolver.Decode(344116238), GetCurrentSession().GetCurrentSite().GetProjectId(), caller, pipeId);
    }

    protected void HandleMessage(string content)
    {
        object lockObject = syncRoot;
        bool lockTaken = false;
        try
        {
            Monitor.Enter(lockObject, ref lockTaken);
            JObject message = JObject.Parse(content);
            // Only messages whose type field equals one decoded value lead to the clash selection;
            // every other message opens the action dialog.
            if (message[StringResolver.Decode(344116314)].Value<string>() == StringResolver.Decode(344116292))
            {
                GetValidationCommands().Clash(content);
                BringToFront();
            }
            else
            {
                MessageDialogs.ShowDialogWithActions();
            }
        }
        finally
        {
            if (lockTaken)
            {
                Monitor.Exit(lockObject);
            }
        }
    }

    protected void BringToFront()
    {
        SetForegroundWindow(Process.GetCurrentProcess().MainWindowHandle);
    }

    /// <summary>
    /// Nothing happens unless a validator was started earlier. pipeId is already set at that point,
    /// so the new process is given the same pipe name.
    /// </summary>
    private void RestartValidator()
    {
        if (validatorProcess != null)
        {
            string arguments = BuildArguments();
            LaunchProcess(arguments);
        }
    }

    protected override void OnResultReceived(OperationCompletedEventArgs args)
    {
        base.OnResultReceived(args);
        // Restarts when the current site still lists the module, and otherwise stops the session.
        if (GetCurrentSession().GetCurrentSite().GetCadModules().Contains(CADModulesEnum.ModelValidation))
        {
            RestartValidator();
        }
        else
        {
            Stop();
        }
    }

    protected override void InitializeState()
    {
    }

    protected override void RegisterCommands()
    {
    }

    protected override void OnSessionStopping()
    {
    }

    protected sealed override void BindServices()
    {
    }

    protected sealed override void OnReady()
    {
    }

    protected override void HandleCommand(string title, MessageNotifier.MessageKind kind, int alert)
    {
    }

    protected override void RegisterHandlers()
    {
    }

    protected override void OnDetach()
    {
    }
}
