/*
 * Base for plugin services. CreateService builds a subclass only when a connection instance exists
 * and is signed in, and otherwise returns null. Initialize then creates the command containers and
 * host window, subscribes to the connection's connected, disconnected and state-changed events,
 * and runs the abstract hooks in a fixed order. Losing the connection calls Close, which removes
 * the handlers, runs OnDisposing and disposes the host window. After that the connection reference
 * is null, so any getter that goes through GetConnection needs a live, undisposed service.
 */
using System;
using System.Collections.Generic;
using PluginCore.RPC.Commands;
using PluginCore.Shared.Services;

[System.Runtime.InteropServices.ComVisible(false)]
public abstract class PluginService : IDisposable
{
    #region Variables
    /// <summary>
    /// Set only as the last step of Initialize, so it stays false if any hook throws.
    /// </summary>
    private bool _initialized;
    /// <summary>
    /// Guards only the disposal of the host window.
    /// </summary>
    private bool _disposed;
    private ConnectionHandle _connection;
    private List<AbstractServiceCommand> _serviceCommands;
    private SessionCommands _sessionCommands;
    private HostWindow _dataContext;
    #endregion

    protected abstract void GenerateCommands();
    protected abstract void Run();
    protected abstract void OnConnectionLost();
    protected abstract void InitializeCommands();
    protected abstract void ConfigureViews();
    protected abstract void OnDisposing();
    protected abstract void LoadState();
    protected abstract void ShowMessage(string message, Notifications.MessageLevel level, int timeout);
    protected abstract void Start();

    #region Public properties (getters/setters)
    protected ConnectionHandle GetConnection()
    {
        return _connection;
    }

    private void SetConnection(ConnectionHandle connection)
    {
        _connection = connection;
    }

    public List<AbstractServiceCommand> GetCommands()
    {
        return _serviceCommands;
    }

    private void SetCommands(List<AbstractServiceCommand> commands)
    {
        _serviceCommands = commands;
    }

    public SessionCommands GetSessionCommands()
    {
        return _sessionCommands;
    }

    private void SetSessionCommands(SessionCommands commands)
    {
        _sessionCommands = commands;
    }

    public HostWindow GetDataContext()
    {
        return _dataContext;
    }

    private void SetDataContext(HostWindow dataContext)
    {
        _dataContext = dataContext;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Returns null when there is no connection instance, when it is not signed in, or when T has
    /// no parameterless constructor.
    /// </summary>
    protected static T CreateService<T>(object[] args) where T : PluginService
    {
        T returnObject = default(T);

        ConnectionHandle connection = ConnectionHandle.GetInstance();
        if (connection == null)
        {
            return default(T);
        }

        if (!connection.IsSignedIn())
        {
            return default(T);
        }

        try
        {
            // The true argument lets Activator use a non-public parameterless constructor.
            // MissingMethodException is raised when T has no parameterless constructor.
            T plugin = (T)Activator.CreateInstance(typeof(T), true);

            returnObject = plugin;
        }
        catch (MissingMethodException me)
        {
            Logger.LogService().Write(String.Format("Plugin {0} had missing methods. (To implemented) ", typeof(T)), me, false, true);
            return default(T);
        }

        // OnCreated runs before any abstract hook, and OnPostCreate runs after the service is
        // fully initialized and published.
        returnObject.OnCreated(args);
        returnObject.Initialize(connection);
        returnObject.OnPostCreate(args);
        return returnObject;
    }

    public void Close()
    {
        OnClosing();
        Shutdown();
    }
    #endregion

    private void Initialize(ConnectionHandle connection)
    {
        if (_initialized)
        {
            // A second call would otherwise replace the command lists and subscribe the handlers
            // again.
            throw new InvalidOperationException("InitializeClient called wrongly, session is already initialized");
        }
        if (connection == null)
        {
            throw new ArgumentException("RevitClient has to be initialized first");
        }

        // The containers exist before the hooks run, so InitializeCommands and GenerateCommands
        // can fill GetCommands. PublishCommands then reads what they added.
        SetCommands(new List<AbstractServiceCommand>());
        SetSessionCommands(new SessionCommands());
        SetDataContext(new HostWindow(this));
        SetConnection(connection);
        GetConnection().AddConnectedHandler(new EventHandler<StatusEventArgs>(HandleConnected));
        GetConnection().AddDisconnectedHandler(new EventHandler<EventArgs>(HandleConnectionLost));
        GetConnection().AddStateChangedHandler(new EventHandler<EventArgs>(HandleStateChanged));

        // PublishCommands must follow GenerateCommands and ConfigureViews so the generated
        // commands reach the host window. Start runs only after publishing.
        InitializeCommands();
        LoadState();
        GenerateCommands();
        ConfigureViews();
        PublishCommands();
        Start();
        _initialized = true;
    }

    protected virtual void OnCreated(object[] args)
    {
    }

    protected virtual void OnPostCreate(object[] args)
    {
    }

    private void Shutdown()
    {
        if (GetConnection() != null)
        {
            GetConnection().RemoveConnectedHandler(new EventHandler<StatusEventArgs>(HandleConnected));
            GetConnection().RemoveDisconnectedHandler(new EventHandler<EventArgs>(HandleConnectionLost));
            GetConnection().RemoveStateChangedHandler(new EventHandler<EventArgs>(HandleStateChanged));
        }
        // OnDisposing runs while the connection is still set, because Dispose clears it
        // afterwards.
        OnDisposing();
        Dispose();
    }

    protected virtual void OnClosing()
    {
    }

    protected ConnectionHandle GetConnectionRef()
    {
        return GetConnection();
    }

    private void PublishCommands()
    {
        foreach (AbstractServiceCommand command in GetCommands())
        {
            // Each command is registered under both the Dynamic and the Static mode. The session
            // commands below are registered the same way.
            GetDataContext().Commands.Add<AbstractServiceCommand>(HostWindow.CommandMode.Dynamic, command);
            GetDataContext().Commands.Add<AbstractServiceCommand>(HostWindow.CommandMode.Static, command);
        }

        GetDataContext().Commands.AddSession(HostWindow.CommandMode.Dynamic, GetSessionCommands());
        GetDataContext().Commands.AddSession(HostWindow.CommandMode.Static, GetSessionCommands());
    }

    #region ClientEvents
    private void HandleConnected(object sender, StatusEventArgs e)
    {
        // The view is refreshed from the session's view and the bridge descriptor before the
        // subclass hook runs.
        ViewHelper.Refresh(GetConnection().GetSessionInfo().GetView(), GetConnection().GetBridge().GetDescriptor(), false);
        OnConnectionEstablishedCore(e);
    }

    protected virtual void OnConnectionEstablishedCore(StatusEventArgs e)
    {
    }

    private void HandleStateChanged(object sender, EventArgs e)
    {
        OnStateChangedCore();
    }

    protected virtual void OnStateChangedCore()
    {
    }

    private void HandleConnectionLost(object sender, EventArgs e)
    {
        // The subclass is notified first, and Close then tears the service down.
        // OnSessionEndingCore therefore runs after Dispose, when GetConnection already returns
        // null.
        OnConnectionLost();
        Close();
        OnSessionEndingCore();
    }

    protected virtual void OnSessionEndingCore()
    {
    }
    #endregion

    public bool SetOption(string name, bool value)
    {
        // Passes the option, together with the bridge's channel, to VersionChecker.
        return VersionChecker.CheckVersion(GetConnection().GetBridge().GetChannel(), name, value);
    }

    public void RunIfEnabled()
    {
        // CanRun returns true unless a subclass overrides it.
        if (CanRun())
        {
            Run();
        }
    }

    public ExportResult GetWatcher()
    {
        return GetConnection().GetWatcher();
    }

    public CadServiceBridge GetSettings()
    {
        return GetConnection().GetBridge();
    }

    public App.Revit.Ui.RevitUi.SessionInfo GetSessionInfo()
    {
        return GetConnection().GetSessionInfo();
    }

    public ProfileInfo GetProfile()
    {
        // Reaches the profile through the session state, as GetServerName does.
        return GetConnection().GetSessionState().GetProfile();
    }

    public OperationArgs GetSessionState()
    {
        return GetConnection().GetSessionState();
    }

    public string GetServerName()
    {
        return GetConnection().GetSessionState().GetProfile().GetServerName();
    }

    public virtual string GetUserName()
    {
        return GetConnection().GetUserName();
    }

    public virtual bool CanRun()
    {
        return true;
    }

    #region IDisposable Members
    /// <summary>
    /// The host window is disposed only once. Handler removal and clearing the connection run on
    /// every call, and after the first call the connection is null, so the removal is skipped.
    /// </summary>
    public virtual void Dispose()
    {
        if (!_disposed)
        {
            GetDataContext()?.Dispose();
            _disposed = true;
        }
        if (GetConnection() != null)
        {
            GetConnection().RemoveConnectedHandler(new EventHandler<StatusEventArgs>(HandleConnected));
            GetConnection().RemoveDisconnectedHandler(new EventHandler<EventArgs>(HandleConnectionLost));
            GetConnection().RemoveStateChangedHandler(new EventHandler<EventArgs>(HandleStateChanged));
        }
        SetConnection(null);
    }
    #endregion
}
