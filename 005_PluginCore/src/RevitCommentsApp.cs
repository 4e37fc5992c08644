using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Calbedex.Plugins.Revit.Comments;

using Application = Autodesk.Revit.ApplicationServices.Application;

/// <summary>
/// The dockable comments pane main class
/// </summary>
internal sealed class RevitCommentsApp : CommentsModuleBase
{
    internal static UIControlledApplication controlledApp;

    internal static UIApplication uiApp;

    internal static DockablePaneId paneId;

    private static DockablePaneProvider paneProvider;

    private static RevitCommentsCommands commands;

    private static bool active = false;

    private static object instanceLock = new object();

    /// <summary>
    /// Set by GetInstance and OnStartup, cleared by Dispose.
    /// </summary>
    internal static bool IsActive()
    {
        return active;
    }

    private static void SetActive(bool tm)
    {
        active = tm;
    }

    public ViewSelectionApplier GetCache()
    {
        return selectionApplier;
    }

    private ViewSelectionApplier selectionApplier;

    private void SetCache(ViewSelectionApplier tm)
    {
        selectionApplier = tm;
    }

    public RevitCommentsExportContext GetExportContext()
    {
        return exportContext;
    }

    private RevitCommentsExportContext exportContext;

    private void SetExportContext(RevitCommentsExportContext tm)
    {
        exportContext = tm;
    }

    public CustomExporter GetExporter()
    {
        return exporter;
    }

    private CustomExporter exporter;

    private void SetExporter(CustomExporter tm)
    {
        exporter = tm;
    }

    /// <summary>
    /// Register the UIControlled (first app event) application.
    /// </summary>
    public static void ApplyOnStartup(UIControlledApplication application)
    {
        controlledApp = application;
        // The pane id depends on the add-in name, so different add-in builds each register their
        // own pane.
        if (application.ActiveAddInId.GetAddInName().Contains(StringTable.cxg(-417499625)))
        {
            paneId = new DockablePaneId(new Guid(StringTable.cxg(-417515917)));
        }
        else
        {
            paneId = new DockablePaneId(new Guid(StringTable.cxg(-417515610)));
        }
        RegisterPane();

        // Unsubscribed by the handler after its first run.
        application.ViewActivated += OnViewActivated;
    }

    /// <summary>
    /// Disposes on plugin actions (avoids issues from reloading too many times)
    /// </summary>
    public void ClosePane()
    {
        // The provider is null when the pane already existed at registration, so this throws in
        // that case.
        paneProvider.ReleaseResources();
        DisposeDockablePane();
    }

    /// <summary>
    /// Singleton instance
    /// </summary>
    private static RevitCommentsApp instance;

    /// <summary>
    /// Gets singleton
    /// </summary>
    public static RevitCommentsApp GetInstance()
    {
        // Instance setup
        lock (instanceLock)
        {
            // Creation under the lock ensures only one instance is made across threads.
            if (instance == null)
            {
                instance = new RevitCommentsApp();
                SetActive(true);
            }
        }

        return instance;
    }

    /// <summary>
    /// Sets singleton
    /// </summary>
    /// <param name="descriptor"></param>
    private static void SetInstance(RevitCommentsApp descriptor)
    {
        lock (instanceLock)
        {
            instance = descriptor;
        }
    }

    /// <summary>
    /// Registers this object as the singleton instance on startup.
    /// </summary>
    protected override void OnStartup(params object[] args)
    {
        base.OnStartup(args);
        SetInstance(this);
        SetActive(true);
    }

    /// <summary>
    /// Implementable Dispose method.
    /// </summary>
    public override void Dispose()
    {
        SetActive(false);
        if (uiApp != null)
        {
            uiApp.ViewActivating -= OnViewActivating;
        }
        base.Dispose();
        // Cleared without the lock, unlike SetInstance.
        instance = null;
        commands = null;
    }

    /// <summary>
    /// Prepared the Revit document with custom exporter and context for Comments.
    /// </summary>
    internal void InitializeExport(UIApplication application)
    {
        uiApp = application;
        SetExportContext(new RevitCommentsExportContext(
            uiApp.ActiveUIDocument));
        SetExporter(new CustomExporter(
            application.ActiveUIDocument.Document, GetExportContext()));
        // Geometry is skipped and the first error stops the export.
        GetExporter().IncludeGeometricObjects = false;
        GetExporter().ShouldStopOnError = true;

        // Attach custom actions to view
        uiApp.ActiveUIDocument.Application.ViewActivating -= OnViewActivating;
        uiApp.ActiveUIDocument.Application.ViewActivating += OnViewActivating;
        controlledApp.DockableFrameVisibilityChanged += OnDockableFrameVisibilityChanged;

        bgv();
    }

    private void OnDockableFrameVisibilityChanged(
        object sender, Autodesk.Revit.UI.Events.DockableFrameVisibilityChangedEventArgs e)
    {
        bool frameShown = e.DockableFrameShown;
        if (e.PaneId == paneId)
        {
            if (!frameShown)
            {
                // Unregister the event when the pane is hidden
                bgm();
                // Handler stays attached until the pane is first hidden.
                controlledApp.DockableFrameVisibilityChanged -= OnDockableFrameVisibilityChanged;
            }
        }
    }

    /// <summary>
    /// Verifies the dockable pane and hosts the view in it.
    /// </summary>
    protected override void VerifyPane()
    {
        try
        {
            if (!bgp().emt())
            {
                throw new ApplicationException(
                    StringTable.cxg(-417515627));
            }

            // Throws a Revit argument exception when the pane is not registered, which returns
            // before hosting.
            controlledApp.GetDockablePane(paneId);
        }
        catch (ApplicationException e)
        {
            AppLogger.GetInstance().Log(e.Message, e, false, false);
            return;
        }
        catch (NullReferenceException e)
        {
            AppLogger.GetInstance().Log(StringTable.cxg(
                -417515556), e, false, false);
            return;
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException e)
        {
            AppLogger.GetInstance().Log(
                string.Format(StringTable.cxg(-417515664), paneId), e, false, false);
            return;
        }

        // The selection applier is created once and reused by later calls.
        if (GetCache() == null)
        {
            SetCache(new ViewSelectionApplier());
        }

        try
        {
            WebView viewport = bgj().Services.bvc(WindowHost.ClientTarget.Static);
            viewport.IsVisibleChanged += OnViewportVisibleChanged;
            // Requires paneProvider to be set; a null provider is logged by the catch below.
            paneProvider.SetHostedElement(viewport);
        }
        catch (NullReferenceException e)
        {
            AppLogger.GetInstance().Log(StringTable.cxg(-417515367), e, false, false);
        }
    }

    /// <summary>
    /// Preparing the commands and control.
    /// </summary>
    protected override void RegisterCommands()
    {
        commands = new RevitCommentsCommands(this);
        RegisterCommentCommand(commands);
    }

    /// <summary>
    /// Updates the preview and shows the dockable pane.
    /// </summary>
    protected override void ShowPane()
    {
        // Without a sequence id there is nothing to preview, so the pane stays hidden.
        int? sequenceId = bgp().eni()?.dwh();
        if (sequenceId == null)
        {
            return;
        }

        if (uiApp == null)
        {
            throw new NullReferenceException(StringTable.cxg(-417515482));
        }

        paneProvider.UpdatePreview(sequenceId.Value, bgj().GetOwnerKey(), null);
        AppLogger.GetInstance().Log(StringTable.cxg(-417515410), null, false, false);
        ShowDockablePane();
    }

    /// <summary>
    /// Hides and disposes the pane.
    /// </summary>
    protected override void ResetView()
    {
        DisposePane();
    }

    /// <summary>
    /// Updates the preview with the loaded payload.
    /// </summary>
    protected override void OnModuleLoaded(StatusEventArgs args)
    {
        if (paneProvider != null)
        {
            // A payload with no id leaves the preview as it was.
            int? id = args.payload.dwh();
            if (id.HasValue)
                paneProvider.UpdatePreview(id.Value, bgj().GetOwnerKey(), null);
        }
        base.OnModuleLoaded(args);
    }

    protected override void OnShutdown()
    {
    }

    protected override void __n86a27e28a7b6c12cadb25332()
    {
    }

    /// <summary>
    /// Hides the pane when a view is activated.
    /// </summary>
    public static void OnViewActivated(object sender, Autodesk.Revit.UI.Events.ViewActivatedEventArgs e)
    {
        try
        {
            // Any failure, such as a missing pane, is swallowed and the handler stays subscribed.
            controlledApp.GetDockablePane(paneId).Hide();
            controlledApp.ViewActivated -= OnViewActivated;
        }
        catch
        {
            return;
        }
    }

    /// <summary>
    /// Closes the pane when the activated view belongs to another document.
    /// </summary>
    private void OnViewActivating(object sender, Autodesk.Revit.UI.Events.ViewActivatingEventArgs e)
    {
        // Switching views within the same document keeps the pane.
        if (!Equals(e.NewActiveView.Document, e.CurrentActiveView?.Document))
        {
            DisposePane();
        }
    }

    /// <summary>
    /// Disposes when the hosted view becomes hidden.
    /// </summary>
    private void OnViewportVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
    {
        // Only the transition to hidden triggers disposal.
        if (!e.NewValue.Equals(false))
        {
            return;
        }

        WebView viewport = sender as WebView;
        if (viewport == null)
        {
            return;
        }

        // Detached before disposal so a later hide cannot dispose twice.
        viewport.IsVisibleChanged -= OnViewportVisibleChanged;
        Dispose();
    }

    /// <summary>
    /// Close the plugin (sets to null and disposes the model).
    /// </summary>
    protected override void OnReset()
    {
        base.OnReset();
        DisposePane();
    }

    /// <summary>
    /// Hides the dockable pane and disposes
    /// </summary>
    public void DisposePane()
    {
        // Before InitializeExport sets uiApp there is nothing to hide, but disposal still runs.
        var ds = uiApp?.GetDockablePane(paneId);
        ds?.Hide();
        Dispose();
    }

    /// <summary>
    /// Shows the dockable pane
    /// </summary>
    private void ShowDockablePane()
    {
        AppLogger.GetInstance().Log(StringTable.cxg(-417515443), null, false, false);

        // Throws if InitializeExport has not set uiApp.
        var dockPane = uiApp.GetDockablePane(paneId);
        if (!dockPane.IsShown())
        {
            AppLogger.GetInstance().Log(StringTable.cxg(-417515429), null, false, false);
            dockPane.Show();
        }
    }

    /// <summary>
    /// Disposes the dockable pane
    /// </summary>
    private void DisposeDockablePane()
    {
        try
        {
            controlledApp.GetDockablePane(paneId).Dispose();
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException e)
        {
            AppLogger.GetInstance().Log(string.Format(
                StringTable.cxg(-417515104), paneId), e, false, false);
        }
    }

    /// <summary>
    /// Registers the dockable pane
    /// </summary>
    private static void RegisterPane()
    {
        // Registers the pane only when it does not exist yet
        if (!DockablePane.PaneExists(paneId))
        {
            // Dockable pane information
            paneProvider = new DockablePaneProvider();
            // The pane title includes the client version.
            controlledApp.RegisterDockablePane(paneId,
                StringTable.cxg(-417515027) + ProgramContext.GetClientVersion(),
                paneProvider);
        }
    }

    public void ClearSelection()
    {
        // Selecting only the invalid id leaves the selection empty; skipped when already empty.
        if (uiApp.ActiveUIDocument.Selection.GetElementIds().Count > 0)
        {
            // Select nothing
            uiApp.ActiveUIDocument.Selection.SetElementIds(
                new List<ElementId>()
                {
                    ElementId.InvalidElementId
                });
        }
    }
}
