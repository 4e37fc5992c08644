/*
 * Revit external application that refuses to load in Unknown or Monitor products. Otherwise it
 * registers the host program and its version details, adds TLS 1.1 and 1.2, builds a ribbon tab
 * and panel with five command buttons, and initializes the comments pane. Each button names a
 * command class in this assembly by its full type name, and four of them also name an availability
 * class that Revit asks whether to enable the button. Shutdown cleans up the comments pane and
 * closes the add-in host only when their checks say they exist.
 */
#region Namespaces
using System;
using System.Reflection;
using System.Net;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using PluginCore.RPC;
#endregion // Namespaces
namespace Calbedex.Plugins.Revit
{
  [Regeneration(RegenerationOption.Manual)]

  public class App : IExternalApplication
  {
    /// <summary>
    /// AddMenu compares this against the add-in name, and a match switches the ribbon tab to the
    /// debug tab name.
    /// </summary>
    public const string CALBEDEX_DEBUG_NAME = "CalbedexBIM Debug";

    /// <summary>
    /// Passed to every PushButtonData so that Revit can load the command classes, which are named
    /// only by string, from this assembly.
    /// </summary>
    static string ExecutingAssemblyPath = Assembly.GetExecutingAssembly().Location;
    /// <summary>
    /// Static and mutable: AddMenu may replace it with the debug tab name before it creates the tab
    /// and looks up panels.
    /// </summary>
    static string RibbonTag = "CalbedexCloud";



    public Result OnStartup(UIControlledApplication application)
    {
      if (application.ControlledApplication.Product == ProductType.Unknown || application.ControlledApplication.Product == ProductType.Monitor)
      {
        TaskDialog.Show("CalbedexBIM", String.Format("Starting product type {0} is not supported. Plugin will not be loaded.", application.ControlledApplication.Product), TaskDialogCommonButtons.Ok);
        return Result.Failed;
      }

      CadProgramRegistry.Initialize(CADServiceCommandsCADProgramEnum.Revit, application.ControlledApplication.VersionNumber, application.ControlledApplication.VersionName, Assembly.GetExecutingAssembly().GetName().Version.ToString(), application.ControlledApplication.VersionBuild);      

      // The OR-assignment adds TLS 1.1 and 1.2 to the protocols already enabled rather than
      // replacing them.
      ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
      ErrorLogger.GetInstance().Log("App::Startup() ->ServicePointManager.SecurityProtocol to " + ServicePointManager.SecurityProtocol.ToString(), null, false, false);

      // The ribbon is built and CommentsModule.KeyProvider is set before the comments pane is
      // initialized.
      AddMenu(application);
      CommentsPaneApplication.Initialize(application);
      return Result.Succeeded;
    }

    public Result OnShutdown(UIControlledApplication application)
    {
      // Each teardown runs only when its guard passes, and shutdown reports success either way.
      if (CommentsPaneApplication.IsActive())
      {
        CommentsPaneApplication.GetInstance().Cleanup();
      }

      if (RevitAddinHost.HasInstance())
      {
        RevitAddinHost.GetInstance().Close();
      }

      return Result.Succeeded;
    }

    private void AddMenu(UIControlledApplication app)
    {
      PushButtonData buttonData = new PushButtonData(
        "CalbedexBIM", "CalbedexBIM",
        ExecutingAssemblyPath, "Calbedex.Plugins.Revit.ViewCalbedex");
      buttonData.Image = ImageCatalog.SenaryIcon();
      buttonData.LargeImage = ImageCatalog.QuinaryIcon();

      PushButtonData buttonDataBoxComments = new PushButtonData(
        "Box Commenting", "Box Commenting",
        ExecutingAssemblyPath, "Calbedex.Plugins.Revit.BoxComments");
      buttonDataBoxComments.Image = ImageCatalog.SecondaryIcon();
      buttonDataBoxComments.LargeImage = ImageCatalog.PrimaryIcon();
      // Revit loads the availability class by this string, so it must match that class's full
      // name.
      buttonDataBoxComments.AvailabilityClassName = "Calbedex.Plugins.Revit.BoxCommentsAvailability";

      PushButtonData btnExtract = new PushButtonData("Extract model to Calbedex",
                                                     "Box Extraction",
                                                     ExecutingAssemblyPath,
                                                      "Calbedex.Plugins.Revit.BexExport");
      btnExtract.Image = ImageCatalog.QuaternaryIcon();
      btnExtract.LargeImage = ImageCatalog.TertiaryIcon();
      btnExtract.AvailabilityClassName = "Calbedex.Plugins.Revit.BexExportAvailability";

      PushButtonData btnGetArtifacts = new PushButtonData("Get artifacts from Calbedex",
                                                          "Box Artifacts",
                                                          ExecutingAssemblyPath,
                                                          "Calbedex.Plugins.Revit.GetExtractionArtifacts");
      btnGetArtifacts.Image = ImageCatalog.NonaryIcon();
      btnGetArtifacts.LargeImage = ImageCatalog.NonaryIcon();
      btnGetArtifacts.ToolTip = "Get the files created via Box Extraction - from your published Calbedex Box";
      btnGetArtifacts.AvailabilityClassName = "Calbedex.Plugins.Revit.GetArtifactsAvailability";

      PushButtonData btnChangeProject = new PushButtonData("Change Project",
                                                           "Change Project",
                                                           ExecutingAssemblyPath,
                                                           ChangeProject.CHANGEPROJECT_CLASSNAME);
      btnChangeProject.Image = ImageCatalog.OctonaryIcon();
      btnChangeProject.LargeImage = ImageCatalog.SeptenaryIcon();
      btnChangeProject.ToolTip = ChangeProject.CHANGEPROJECT_TOOLTIP;
      btnChangeProject.AvailabilityClassName = ChangeProjectAvailability.CHANGEPROJECT_AVAILABILITY_NAME;

      // Stores the method itself, so the comments key is the model title at the moment it is
      // requested, not at startup.
      CommentsModule.KeyProvider = GetModelFileName;

      // CreateRibbonTab throws if the tab already exists. The empty catch swallows that so the
      // panel check below still runs.
      try
      {
        if (app.ActiveAddInId.GetAddInName().Contains(CALBEDEX_DEBUG_NAME))
          RibbonTag = "CalbedexCloud Debug";

        app.CreateRibbonTab(RibbonTag);
      }
      catch (Exception)
      {
        // Attempt to create the ribbon tab will fail if already created - need a test of whether it all ready exists first to cut down on exceptions
      }
      // Panels are created only when the tab has none, so a repeated call adds no duplicate
      // buttons. The buttons appear in the order they are added.
      if (app.GetRibbonPanels(RibbonTag).Count == 0)
      {
        RibbonPanel panel = app.CreateRibbonPanel(RibbonTag, "CalbedexBIM");

        panel.AddItem(btnExtract);
        panel.AddItem(btnGetArtifacts);
        panel.AddItem(buttonData);
        panel.AddItem(buttonDataBoxComments);
        panel.AddItem(btnChangeProject);
      }
    }

    /// <summary>
    /// Get the model file name for the currently open model.
    /// </summary>
    /// <returns>The model file name - or untitled if the name cannot be retrieved (which can happen if no model is open).</returns>
    static string GetModelFileName()
    {
      // The null-conditional covers both a missing UI application and no active document, and
      // either case returns "Untitled".
      UIDocument activeDocument = CommentsPaneApplication.UiApplication?.ActiveUIDocument;
      if (activeDocument != null)
        return activeDocument.Document.Title;
      return "Untitled";
    }
  }
}
