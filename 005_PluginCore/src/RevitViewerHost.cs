/*
 * Revit host for the external viewer process. It supplies an ElementSelector as its validation
 * commands, reports Revit as its program kind, and keeps the current instance in a static field.
 * Initialize records the instance, Dispose clears it, and GetInstance throws until Initialize has
 * run. Execute saves the UIApplication in a static field where other code can reach it, then
 * starts the trigger. If that fails, it logs the message and stack trace and stops the trigger.
 */
using Autodesk.Revit.UI;
using CalbedexBIM.Properties;
using PluginCore.Interfaces;
using PluginCore.RPC;

internal sealed class RevitViewerHost : ViewerHostBase
{
    internal static UIApplication UiApplication;

    static RevitViewerHost revitTrigger;

    private readonly IModelValidationCommands modelValidationService = new ElementSelector();

    private readonly CADProgramEnum programRole = CADProgramEnum.Revit;

    protected RevitViewerHost() { }

    private static object syncRoot = new object();

    internal static bool HasInstance()
    {
        return revitTrigger != null;
    }

    protected override IModelValidationCommands GetValidationCommands()
    {
        return modelValidationService;
    }

    protected override CADProgramEnum GetProgramKind()
    {
        return programRole;
    }


    /// <summary>
    /// The lock only orders this read with SetInstance; Initialize and Dispose assign the field
    /// directly.
    /// </summary>
    internal static RevitViewerHost GetInstance()
    {
        lock (syncRoot)
        {
            if (revitTrigger == null)
                throw new System.InvalidOperationException(Resources.IFC_TRIGGER_NOT_INITIALIZED);

            return revitTrigger;
        }
    }

    private static void SetInstance(RevitViewerHost instance)
    {
        lock (syncRoot)
        {
            revitTrigger = instance;
        }
    }

    protected override void Initialize(params object[] args)
    {
        base.Initialize(args);
        revitTrigger = this;
    }

    public override void Dispose()
    {
        base.Dispose();
        revitTrigger = null;
    }

    internal void Execute(UIApplication uiapp)
    {
        UiApplication = uiapp;
        try
        {
            StartTrigger();
        }
        catch (System.Exception ex)
        {
            string x = ex.Message + @"-" + ex.StackTrace;
            AppLogger.GetInstance().Log(x, ex, false, true);
            StopTrigger();
        }
    }
}
