/*
 * Hosts the comments page in a Revit dockable pane and ties the pane's lifetime to one running
 * module instance. Initialize picks the pane id, registers the pane with a shared host, and hooks
 * ViewActivated so the pane is hidden on a view activation. TogglePopUp either returns the running
 * instance or creates one and calls Startup, which builds the exporter, hooks view and pane events
 * and calls Run. The overrides below then check the session and pane, attach the page control, and
 * show the pane once a project id is known. The application objects, pane host, active flag and
 * single instance all live in static fields, and Dispose clears the flag and the instance so the
 * next TogglePopUp starts a fresh module.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Calbedex.Plugins.Revit.Comments;

internal sealed class CommentsPaneApplication : CommentsModule
{
    /// <summary>
    /// Set in Initialize; pane registration and the pane lookups in RegisterCommands,
    /// OnViewActivated and DisposePane go through it.
    /// </summary>
    internal static UIControlledApplication ControlledApplication;
    /// <summary>
    /// Set by Startup and left set by Dispose, so TogglePopUp reuses it for later instances instead
    /// of building a new UIApplication.
    /// </summary>
    internal static UIApplication UiApplication;
    /// <summary>
    /// One of two fixed GUIDs chosen in Initialize; frame visibility events are filtered against
    /// it.
    /// </summary>
    internal static DockablePaneId CommentsPaneId;
    /// <summary>
    /// Read by TogglePopUp to tell whether an instance is running; set true by GetInstance and
    /// OnCreated, false by Dispose.
    /// </summary>
    private static bool isActive = false;
    /// <summary>
    /// Created only by RegisterPane when the id was not yet registered; RegisterCommands gives it
    /// the page control, and OnStart and OnResultReceived set its page per project id.
    /// </summary>
    private static DockablePaneHost paneHost;
    private static RevitCommentsCommands commentsCommands;
    private ViewHandler commentsView;
    private RevitCommentsExportContext exportContext;
    private CustomExporter exporter;
    /// <summary>
    /// Guards instance in GetInstance and SetInstance.
    /// </summary>
    private static object syncRoot = new object();
    private static CommentsPaneApplication instance;

    internal static bool IsActive() => CommentsPaneApplication.isActive;

    private static void SetActive(bool active) => CommentsPaneApplication.isActive = active;

    public ViewHandler GetCommentsView()
    {
        var amCommentSave = this;
        return amCommentSave.commentsView;
    }

    private void SetCommentsView(ViewHandler commentsView) => this.commentsView = commentsView;

    public RevitCommentsExportContext GetExportContext()
    {
        var amCommentSave = this;
        return amCommentSave.exportContext;
    }

    private void SetExportContext(RevitCommentsExportContext exportContext) => this.exportContext = exportContext;

    public CustomExporter GetExporter()
    {
        var amCommentSave = this;
        return amCommentSave.exporter;
    }

    private void SetExporter(CustomExporter exporter) => this.exporter = exporter;

    /// <summary>
    /// Must run before any instance is made, since TogglePopUp, Startup and RegisterCommands
    /// dereference ControlledApplication and use CommentsPaneId.
    /// </summary>
    public static void Initialize(UIControlledApplication application)
    {
        CommentsPaneApplication.ControlledApplication = application;
        // The pane id depends on whether the add-in's name contains a given text, so the two cases
        // register different panes.
        if (CommentsPaneApplication.ControlledApplication.ActiveAddInId.GetAddInName().Contains (StringResolver.Decode(344072617)))
            CommentsPaneApplication.CommentsPaneId = new DockablePaneId(new Guid (StringResolver.Decode(344089037)));
        else
            CommentsPaneApplication.CommentsPaneId = new DockablePaneId(new Guid (StringResolver.Decode(344088600)));
        // Registration comes first because OnViewActivated looks up the pane registered here.
        CommentsPaneApplication.RegisterPane();
        CommentsPaneApplication.ControlledApplication.ViewActivated += new EventHandler<ViewActivatedEventArgs>(CommentsPaneApplication.OnViewActivated);
    }

    /// <summary>
    /// Disposes the shared host and then the registered pane.
    /// </summary>
    public void Cleanup()
    {
        CommentsPaneApplication.paneHost.Dispose();
        this.DisposePane();
    }

    /// <summary>
    /// Creates an instance and marks the module active when none exists; TogglePopUp calls it only
    /// while active, so there it returns the stored instance.
    /// </summary>
    public static CommentsPaneApplication GetInstance()
    {
        lock (CommentsPaneApplication.syncRoot)
        {
            if (CommentsPaneApplication.instance == null)
            {
                CommentsPaneApplication.instance = new CommentsPaneApplication();
                CommentsPaneApplication.SetActive(true);
            }
            return CommentsPaneApplication.instance;
        }
    }

    private static void SetInstance(CommentsPaneApplication instance)
    {
        lock (CommentsPaneApplication.syncRoot)
            CommentsPaneApplication.instance = instance;
    }

    /// <summary>
    /// Stores this as the single instance and marks it active, so TogglePopUp sees IsActive true
    /// from here until Dispose.
    /// </summary>
    protected override void OnCreated(params object[] args)
    {
        base.OnCreated(args);
        CommentsPaneApplication.SetInstance(this);
        CommentsPaneApplication.SetActive(true);
    }

    /// <summary>
    /// Clears the active flag first and drops the static instance and commands after base disposal;
    /// ControlledApplication, UiApplication and paneHost stay set for the next instance.
    /// </summary>
    public override void Dispose()
    {
        CommentsPaneApplication.SetActive(false);
        if (CommentsPaneApplication.UiApplication != null)
            CommentsPaneApplication.UiApplication.ViewActivating -= new EventHandler<ViewActivatingEventArgs>(this.OnViewActivating);
        base.Dispose();
        CommentsPaneApplication.instance = null;
        CommentsPaneApplication.commentsCommands = null;
    }

    /// <summary>
    /// Run by the BoxComments command. While the pane is active the running instance is returned;
    /// otherwise a new instance is created for the signed-in session and started on the
    /// document's application. Returns null when there is no connected session, or when the
    /// module refuses to start (no site chosen, or no Comments access) and has stopped itself.
    /// </summary>
    internal static CommentsPaneApplication TogglePopUp(Document document)
    {
        if (CommentsPaneApplication.IsActive())
            return CommentsPaneApplication.GetInstance();
        CommentsPaneApplication created = SessionCommandBase.Create<CommentsPaneApplication>(new object[] { document });
        if (created == null)
            return null;
        // A UIApplication from an earlier Startup is reused; only when none exists is one built
        // from the document's application.
        created.Startup(CommentsPaneApplication.UiApplication ?? new UIApplication(document.Application));
        return CommentsPaneApplication.IsActive() ? created : null;
    }

    /// <summary>
    /// Brings the comments pane up.
    /// </summary>
    public void Focus() => this.ShowPane();

    /// <summary>
    /// The exporter is built for the active document with geometry left out and stopping on the
    /// first error; the ViewActivating and frame handlers subscribed here are what later end the
    /// module.
    /// </summary>
    internal void Startup(UIApplication application)
    {
        CommentsPaneApplication.UiApplication = application;
        this.SetExportContext(new RevitCommentsExportContext(CommentsPaneApplication.UiApplication.ActiveUIDocument));
        this.SetExporter(new CustomExporter(application.ActiveUIDocument.Document, (IExportContext) this.GetExportContext()));
        this.GetExporter().IncludeGeometricObjects = false;
        this.GetExporter().ShouldStopOnError = true;
        // Subscribed on the active document's application; Dispose removes it through
        // UiApplication.
        CommentsPaneApplication.UiApplication.ActiveUIDocument.Application.ViewActivating += new EventHandler<ViewActivatingEventArgs>(this.OnViewActivating);
        CommentsPaneApplication.ControlledApplication.DockableFrameVisibilityChanged += new EventHandler<DockableFrameVisibilityChangedEventArgs>(this.OnDockableFrameVisibilityChanged);
        this.Run();
    }

    private void OnDockableFrameVisibilityChanged(
        object sender,
        DockableFrameVisibilityChangedEventArgs e)
    {
        // Only the hiding of this pane counts; showing it, or changes to other panes, leave the
        // module running.
        if (!e.DockableFrameShown && e.PaneId == CommentsPaneApplication.CommentsPaneId)
        {
            this.Stop();
            // The handler is removed after the hide, so each new Startup subscribes again.
            CommentsPaneApplication.ControlledApplication.DockableFrameVisibilityChanged -= new EventHandler<DockableFrameVisibilityChangedEventArgs>(this.OnDockableFrameVisibilityChanged);
        }
    }

    /// <summary>
    /// Each failed check logs and returns before the view handler and page control are set up,
    /// leaving the pane without a page.
    /// </summary>
    protected override void RegisterCommands()
    {
        try
        {
            // A disconnected session is turned into an ApplicationException so the catch below
            // logs its message.
            if (!this.GetCurrentSession().IsConnected())
                throw new ApplicationException(StringResolver.Decode(344088619));
            // Called only for its exception: Revit throws ArgumentException when the id is not
            // registered, caught below.
            CommentsPaneApplication.ControlledApplication.GetDockablePane(CommentsPaneApplication.CommentsPaneId);
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException ex)
        {
            ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344088782), CommentsPaneApplication.CommentsPaneId), ex, false, false);
            return;
        }
        catch (ApplicationException ex)
        {
            ErrorLogger.GetInstance().Log(ex.Message, ex, false, false);
            return;
        }
        catch (NullReferenceException ex)
        {
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344088674), ex, false, false);
            return;
        }
        // The view handler is created once per instance and kept across calls.
        if (this.GetCommentsView() == null)
            this.SetCommentsView(new ViewHandler());
        try
        {
            // The static-mode host control becomes the pane's content; its IsVisibleChanged
            // disposes the module when the control turns hidden.
            var packageRichControl = this.GetCommandHost().resolver.GetHost(ModalWindowManager.LoadMode.Static);
            packageRichControl.IsVisibleChanged += new DependencyPropertyChangedEventHandler(this.OnPaneVisibilityChanged);
            CommentsPaneApplication.paneHost.SetImage(packageRichControl);
        }
        catch (NullReferenceException ex)
        {
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344092455), ex, false, false);
        }
    }

    protected override void InitializeState()
    {
        // Stored statically as well as registered, so Dispose can clear it.
        CommentsPaneApplication.commentsCommands = new RevitCommentsCommands(this);
        this.AddCommentsCommand(CommentsPaneApplication.commentsCommands);
    }

    protected override void OnStart()
    {
        // Without a current site or a project id nothing is shown. UiApplication is checked
        // afterwards because ShowPane dereferences it.
        int? nullable = this.GetCurrentSession().GetCurrentSite()?.GetProjectId();
        if (!nullable.HasValue)
            return;
        if (CommentsPaneApplication.UiApplication == null)
            throw new NullReferenceException(StringResolver.Decode(344092568));
        // The page is set for the project id before showing, e.g. project 42 loads the page for 42
        // under the host's title.
        CommentsPaneApplication.paneHost.SetImageSource(nullable.Value, this.GetCommandHost().GetHostTitle(), null);
        ErrorLogger.GetInstance().Log(StringResolver.Decode(344092624), null, false, false);
        this.ShowPane();
    }

    protected override void OnSessionStopping() => this.HideAndDispose();

    protected override void OnResultReceived(OperationCompletedEventArgs args)
    {
        if (CommentsPaneApplication.paneHost != null)
        {
            DockablePaneHost host = CommentsPaneApplication.paneHost;
            // A result with no project id leaves the pane's page as it was.
            int? nullable = args.Result.GetProjectId();
            if (nullable.HasValue)
                host.SetImageSource(nullable.Value, this.GetCommandHost().GetHostTitle(), null);
        }
        base.OnResultReceived(args);
    }

    protected override void RegisterHandlers()
    {
    }

    protected override void OnDetach()
    {
    }

    /// <summary>
    /// Static so Initialize can hook it before any instance exists; it hides the pane and removes
    /// itself, and a failure is swallowed and leaves the handler subscribed.
    /// </summary>
    public static void OnViewActivated(object sender, ViewActivatedEventArgs args)
    {
        try
        {
            CommentsPaneApplication.ControlledApplication.GetDockablePane(CommentsPaneApplication.CommentsPaneId).Hide();
            CommentsPaneApplication.ControlledApplication.ViewActivated -= new EventHandler<ViewActivatedEventArgs>(CommentsPaneApplication.OnViewActivated);
        }
        catch
        {
        }
    }

    private void OnViewActivating(object sender, ViewActivatingEventArgs args)
    {
        // Switching views within one document keeps the pane; moving to another document, or
        // activating a view when there was none before, hides and disposes it.
        if (object.Equals(args.NewActiveView.Document, args.CurrentActiveView?.Document))
            return;
        this.HideAndDispose();
    }

    private void OnPaneVisibilityChanged(object sender, DependencyPropertyChangedEventArgs args)
    {
        // Only a change to hidden acts; becoming visible returns at once.
        if (!args.NewValue.Equals(false))
            return;
        if (!(sender is ServiceWebView view))
            return;
        // Detached before Dispose so the control does not call back into a disposed module.
        view.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(this.OnPaneVisibilityChanged);
        this.Dispose();
    }

    /// <summary>
    /// The base stop work runs first, then the pane is hidden and the module disposed.
    /// </summary>
    protected override void OnAfterStop()
    {
        base.OnAfterStop();
        this.HideAndDispose();
    }

    public void HideAndDispose()
    {
        // Hiding is skipped when UiApplication was never set; Dispose runs either way.
        CommentsPaneApplication.UiApplication?.GetDockablePane(CommentsPaneApplication.CommentsPaneId)?.Hide();
        this.Dispose();
    }

    /// <summary>
    /// Needs Startup to have set UiApplication; an already shown pane is left as is, and only the
    /// first log entry is written.
    /// </summary>
    private void ShowPane()
    {
        ErrorLogger.GetInstance().Log(StringResolver.Decode(344092659), null, false, false);
        var dockablePane = CommentsPaneApplication.UiApplication.GetDockablePane(CommentsPaneApplication.CommentsPaneId);
        if (dockablePane.IsShown())
            return;
        ErrorLogger.GetInstance().Log(StringResolver.Decode(344092645), null, false, false);
        dockablePane.Show();
    }

    /// <summary>
    /// An id Revit doesn't know raises ArgumentException, which is logged with the id instead of
    /// thrown.
    /// </summary>
    private void DisposePane()
    {
        try
        {
            CommentsPaneApplication.ControlledApplication.GetDockablePane(CommentsPaneApplication.CommentsPaneId).Dispose();
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException ex)
        {
            ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344092190), CommentsPaneApplication.CommentsPaneId), ex, false, false);
        }
    }

    /// <summary>
    /// Skipped when the id is already registered, and then paneHost is not created here; the pane
    /// title is a fixed text followed by the user name.
    /// </summary>
    private static void RegisterPane()
    {
        if (DockablePane.PaneExists(CommentsPaneApplication.CommentsPaneId))
            return;
        CommentsPaneApplication.paneHost = new DockablePaneHost();
        CommentsPaneApplication.ControlledApplication.RegisterDockablePane(CommentsPaneApplication.CommentsPaneId, StringResolver.Decode(344092243) + CadProgramRegistry.GetUserName(), CommentsPaneApplication.paneHost);
    }

    /// <summary>
    /// Does nothing when nothing is selected; otherwise replaces the selection with a list holding
    /// only InvalidElementId.
    /// </summary>
    public void ClearSelection()
    {
        if (CommentsPaneApplication.UiApplication.ActiveUIDocument.Selection.GetElementIds().Count <= 0)
            return;
        CommentsPaneApplication.UiApplication.ActiveUIDocument.Selection.SetElementIds(new List<ElementId>()
        {
            ElementId.InvalidElementId
        });
    }
}
