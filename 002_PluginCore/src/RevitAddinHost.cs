using System;
using Autodesk.Revit.UI;
using PluginCore.Interfaces;
using PluginCore.RPC;

/// <summary>
/// The Revit-side host for model validation. Start creates an instance through the base class and
/// runs it; OnCreated records the instance in a static field, and Dispose clears it. GetInstance
/// throws when no instance is recorded. Run stores the UIApplication statically before the base run
/// starts, logs any exception and stops the host.
/// </summary>
internal sealed class RevitAddinHost : ModelValidationLauncher
{
    internal static UIApplication UiApplication;
    private static RevitAddinHost _instance;
    private readonly IModelValidationCommands _validationCommands = new ModelValidationCommands();
    private readonly CADProgramEnum _programType = CADProgramEnum.Revit;

    protected RevitAddinHost()
    {
    }

    private static object _instanceLock = new object();

    internal static bool HasInstance()
    {
        return _instance != null;
    }

    protected override IModelValidationCommands GetValidationCommands()
    {
        return _validationCommands;
    }

    protected override CADProgramEnum GetProgramType()
    {
        return _programType;
    }

    internal static RevitAddinHost GetInstance()
    {
        lock (_instanceLock)
        {
            if (_instance == null)
            {
                throw new InvalidOperationException(StringResolver.Decode(344106852));
            }
            return _instance;
        }
    }

    protected override void OnCreated(object[] args)
    {
        base.OnCreated(args);
        // The instance is recorded only after the base setup returns, so GetInstance throws during
        // base.OnCreated.
        _instance = this;
    }

    public override void Dispose()
    {
        base.Dispose();
        // After disposal HasInstance returns false and GetInstance throws until a new host is
        // created.
        _instance = null;
    }

    /// <summary>
    /// Creates the host for the logged-in session and runs it; nothing starts without a connected
    /// session.
    /// </summary>
    internal static void Start(UIApplication application)
    {
        // If Create returns null, nothing runs and no error is raised.
        Create<RevitAddinHost>(new object[0])?.Run(application);
    }

    internal void Close()
    {
        Stop();
    }

    internal void Run(UIApplication application)
    {
        // The static field is set before Run so that code reached from it can read the
        // application; it stays set after a failure.
        UiApplication = application;
        try
        {
            Run();
        }
        catch (Exception ex)
        {
            // The logged text is the exception message, a decoded separator, and then the stack
            // trace.
            string message = string.Concat(ex.Message, StringResolver.Decode(344073469), ex.StackTrace);
            ErrorLogger.GetInstance().Log(message, ex, false, true);
            Stop();
        }
    }
}
