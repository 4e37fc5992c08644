/*
 * Starts up and shuts down the add-in inside Revit. Startup stops with a failed result in
 * Navisworks or InfraWorks. Otherwise it passes the host's version data to ProgramContext, logs
 * the active network security protocols, builds the ribbon and then starts the comments module.
 * The ribbon buttons refer to their command and availability classes by full type-name strings,
 * which Revit resolves from this assembly. Shutdown closes the comments pane and the viewer host
 * only if they exist.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;

using PluginCore.RPC;

using System;
using System.Drawing;
using System.Net;
using System.Reflection;

namespace Calbedex.Plugins.Revit
{
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class App : IExternalApplication
    {
        /// <summary>
        /// Any add-in whose name contains this text gets its own ribbon tab, so a debug build can
        /// load beside a normal one.
        /// </summary>
        public const string CALBEDEX_DEBUG_NAME = "CalbedexBIM Debug";

        // ExecutingAssemblyPath is the path to the installed PlugIn.dll
        static string ExecutingAssemblyPath = Assembly.GetExecutingAssembly().Location;
        /// <summary>
        /// Static and changed by AddMenu, so the tab name chosen there is also the one used to
        /// check for and create the panel.
        /// </summary>
        static string RibbonTag = "CalbedexBIM";

        public Result OnStartup(UIControlledApplication application)
        {
            if (application.ControlledApplication.Product == ProductType.Navisworks ||
                application.ControlledApplication.Product == ProductType.InfraWorks)
            {
                TaskDialog.Show("Revit 64bit", string.Format("Not a Revit Product.\nProduct is '{0}'", application.ControlledApplication.Product), TaskDialogCommonButtons.Ok);
                return Result.Failed;
            }
            // Pass the version info for the CAD program to the program context.
            ProgramContext.Initialize(CADServiceCommandsCADProgramEnum.Revit,
                                              application.ControlledApplication.VersionNumber,
                                              application.ControlledApplication.VersionName,
                                              "CalbedexBIM",
                                              application.ControlledApplication.VersionBuild);

            // Records the ServicePointManager.SecurityProtocol flags in effect when the add-in
            // starts.
            AppLogger.GetInstance().Log("The connection has been made in the following fashion:" +
                $" {System.Net.ServicePointManager.SecurityProtocol.ToString()}", null, false, false);
            AddMenu(application);
            RevitCommentsApp.ApplyOnStartup(application);
            return Result.Succeeded;
        }

        /// <summary>
        /// Each shutdown step first checks that its object exists, so closing Revit without ever
        /// opening the pane or viewer does nothing.
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            if (RevitCommentsApp.IsActive())
            {
                RevitCommentsApp.GetInstance().ClosePane();
            }
            if (RevitViewerHost.HasInstance())
            {
                RevitViewerHost.GetInstance().Shutdown();
            }
            return Result.Succeeded;
        }

        private void AddMenu(UIControlledApplication app)
        {
            
            // The last argument must match the command's full type name exactly, since Revit finds
            // the class by this string only when the button is used.
            PushButtonData ade = new PushButtonData("ExportBex", "ExportBex", ExecutingAssemblyPath, "Calbedex.Plugins.Revit.BexExport");
            ade.Image = IconCache.GetIconSlot6();
            ade.LargeImage = IconCache.GetIconSlot5();

            PushButtonData id = new PushButtonData("BoxComments", "BoxComments", ExecutingAssemblyPath, "Calbedex.Plugins.Revit.BoxComments");
            id.Image = IconCache.GetIconSlot2();
            id.LargeImage = IconCache.GetIconSlot1();
            // The availability class decides when Revit enables the button, re-checked as the
            // active view or selection changes.
            id.AvailabilityClassName = BoxCommentsAvailability.CLASS_NAME;

            PushButtonData oub = new PushButtonData("LocateInBox", "Locate element in box.", ExecutingAssemblyPath, "Calbedex.Plugins.Revit.LocateInBox");
            oub.Image = IconCache.GetIconSlot4();
            oub.LargeImage = IconCache.GetIconSlot3();
            oub.AvailabilityClassName = "Calbedex.Plugins.Revit.LocateInAvailability";
            
            PushButtonData ouca = new PushButtonData("Sync", "Synchronize", ExecutingAssemblyPath, "Calbedex.Plugins.Revit.ChangeProject");
            ouca.ToolTip = "Change the current box project";
            ouca.Image = IconCache.GetIconSlot10();
            ouca.LargeImage = IconCache.GetIconSlot10();
            ouca.AvailabilityClassName = "Calbedex.Plugins.Revit.ChangeProjectAvailability";

            PushButtonData oa = new PushButtonData("IFCToBox", "IFCToBox", ExecutingAssemblyPath, "Calbedex.Plugins.Revit.IFCToBox");
            oa.Image = IconCache.GetIconSlot8();
            oa.LargeImage = IconCache.GetIconSlot7();
            oa.ToolTip = "Move an IFC model to the box.";
            oa.AvailabilityClassName = "Calbedex.Plugins.Revit.IfcConverterAvailability";
            
            // The comments module gets the active document title as its cache key, through
            // GetModelFileName, at the time it asks.
            CommentsModuleBase.CacheKeyProvider = GetModelFileName;

            // CreateRibbonTab throws when the tab already exists, so the catch lets a repeat load
            // fall through to the panel check below.
            try
            {
                if(app.ActiveAddInId.GetAddInName().Contains(CALBEDEX_DEBUG_NAME))
                {
                    RibbonTag = "CalbedexBIM Debug";
                }

                app.CreateRibbonTab(RibbonTag);
            }
            catch (Exception) 
            {
            }
            // The panel is added only to a tab with no panels, which keeps buttons from being
            // added twice. On the panel they appear as LocateInBox, Sync, ExportBex, BoxComments
            // and IFCToBox, not in the order built above.
            if (app.GetRibbonPanels(RibbonTag).Count == 0)
            {
                var panel = app.CreateRibbonPanel(RibbonTag, "BOX");
                panel.AddItem(oub);
                panel.AddItem(ouca);
                panel.AddItem(ade);
                panel.AddItem(id);
                panel.AddItem(oa);
            }
            
        }
        private static string GetModelFileName()
        {
            // uiApp can be null before the comments module is set up, and ActiveUIDocument is null
            // with no open document; both cases return the fixed fallback text.
            var ad = RevitCommentsApp.uiApp?.ActiveUIDocument;
            if (ad != null)
            {
                return ad.Document.Title;
            }
            return "Not Revit Document";
        }
    }
}
