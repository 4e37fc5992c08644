/*
 * Drives one model export from Revit. RunExport signs the user in, builds the wizard and a
 * per-user FormatProfile in Session, and hands the wizard's two show methods to ExecuteExport as
 * callbacks. ExecuteExport checks for a document file name, a format that passes a version check,
 * and base point data. It then shows the wizard and builds the export package, reopening the
 * wizard while the result is Exported. A non-null result is parked in static fields with its
 * project key and version, and a one-shot Idling handler later shows the progress window and
 * clears the result, so the statics hold one pending export at a time.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml.Linq;
using System.Linq;
using System.IO;
using System.Diagnostics;
using PluginCore.RPC;
using BoxUpload;


/// <summary>
/// Exports the active Revit model and prepares it for upload.
/// </summary>
public sealed partial class ModelExporter
{
    /// <summary>
    /// Copied into the wizard session's IsEnabled each time ExportContext.ShowWindow starts a run;
    /// ShowWindowDefault leaves it untouched.
    /// </summary>
    public static bool IsEnabled;

    /// <summary>
    /// The wizard session's ModelPath as read after a successful export, which RunExport seeded
    /// with the login access token; it is handed to the progress window.
    /// </summary>
    private static string ProjectKey;

    /// <summary>
    /// The wizard session's ElementTotal after a successful export, passed to the progress window.
    /// </summary>
    private static int ProjectVersion;

    /// <summary>
    /// Set by RunExport only for a non-null export result; OnIdlingRun shows it and resets it to
    /// null.
    /// </summary>
    public static ElementRequest ExportResult = null;

    /// <summary>
    /// Tells the user that the print settings could not be set up for the export (BexExport stops
    /// then).
    /// </summary>
    public static void ShowWrongViewHelp()
    {
        // Caption and text are hidden strings, as in the class's other warnings.
        TaskDialog.Show(StringResolver.Decode(344068903), StringResolver.Decode(344069078));
    }

    /// <summary>
    /// The wizard of one export run and the Revit application it is shown over; ExecuteExport asks
    /// it for the settings.
    /// </summary>
    private sealed class ExportContext
    {
        // The two icons (read by nothing) stand here rather than on ModelExporter: a static field
        // typed on WPF keeps the whole class from loading where WPF is absent (Mono).
        private static ImageSource LargeIcon = null;

        private static ImageSource SmallIcon = null;

        public UIApplication UiApplication;
        public ExportWizardWindow Context;

        /// <summary>
        /// A new run: the wizard gets the enabled flag, the camera origin and the profile, then is
        /// shown modally at the top-left corner of the Revit window.
        /// </summary>
        internal BoxUpload.UploadSession ShowWindow(Vector3D origin)
        {
            Context.GetSession().IsEnabled = IsEnabled;
            Context.SetViewOptions(origin);
            // The wizard previews against Session, so RunExport must assign Session before
            // ExecuteExport calls this.
            Context.SetPreviewData(Session);
            return ShowWindowDefault();
        }

        /// <summary>
        /// Shows the wizard again with the state it has.
        /// </summary>
        internal BoxUpload.UploadSession ShowWindowDefault()
        {
            var extents = UiApplication.ActiveUIDocument.Application.MainWindowExtents;
            DialogService.GetInstance().ShowDialog(Context, extents.Left, extents.Top);
            return Context.GetSession();
        }
    }

    /// <summary>
    /// Signs in, runs the export and schedules the progress window.
    /// </summary>
    internal static void RunExport(UIApplication e)
    {
        var context = new ExportContext();
        context.UiApplication = e;
        GetStatusLabelSelector();
        // With no login the export stops before the wizard or Session are touched.
        var login = CadServiceBridge.ShowLogin(StringResolver.Decode(344066855), Process.GetCurrentProcess().MainWindowHandle);
        if (login == null)
        {
            return;
        }
        context.Context = new ExportWizardWindow();
        // The session's ModelPath starts out holding the access token; ExecuteExport reads it back
        // from the returned settings for its final call, and ProjectKey reads it after the run.
        context.Context.GetSession().ModelPath = login.GetAccessToken();
        // Session is replaced on every run with a profile for the signed-in user; ExecuteExport,
        // the wizard preview and the progress window all read it.
        Session = new FormatProfile(login.GetUserName());
        context.Context.SetDocument(context.UiApplication.ActiveUIDocument.Document);

        // ShowWindow serves the first wizard display, and ShowWindowDefault serves each redisplay
        // after an Exported outcome.
        var model = ExecuteExport(context.UiApplication.ActiveUIDocument.Document, Session, context.ShowWindow, context.ShowWindowDefault);
        // The wizard is closed on every return from ExecuteExport, but its session is still read
        // below.
        context.Context.Close();

        if (model == null) return;
        ExportResult = model;
        ProjectKey = context.Context.GetSession().ModelPath;
        ProjectVersion = context.Context.GetSession().ElementTotal;
        // The progress window is opened from Revit's next Idling event rather than from inside
        // this call.
        context.UiApplication.Idling += OnIdlingRun;
    }

    private static void OnIdlingRun(object sender, IdlingEventArgs e)
    {
        try
        {
            var app = sender as UIApplication;
            if (app != null)
            {
                // Removed first so the handler fires once per export; removal happens only when
                // the sender is the UIApplication.
                app.Idling -= OnIdlingRun;
            }

            if (ExportResult != null)
            {
                var value = new ExportProgressWindow(ProjectKey, ProjectVersion, Session);
                value.ApplyBuildResult(ExportResult);
                // Unlike the wizard, the progress window goes through ShowWindow rather than
                // ShowDialog; without an application its position is passed as null.
                DialogService.GetInstance().ShowWindow(value, app == null ? (int?)null : app.ActiveUIDocument.Application.MainWindowExtents.Left, app == null ? (int?)null : app.ActiveUIDocument.Application.MainWindowExtents.Top);
            }
        }
        catch
        {
            // ignored
        }

        // Cleared on every path, including a swallowed exception, so a stored result is offered to
        // the progress window at most once.
        ExportResult = null;
    }

    public static void OnDialogBoxShowing(object sender, DialogBoxShowingEventArgs args)
    {
        // Matches either a dialog id or a message suffix; matching task dialogs are dismissed with
        // a Close result instead of waiting for the user.
        if (args is TaskDialogShowingEventArgs e && (e.DialogId.Equals(StringResolver.Decode(344069608)) || e.Message.EndsWith(StringResolver.Decode(344069157))))
        {
            e.OverrideResult((int)TaskDialogResult.Close);
        }
    }
    public static string AddStoragePrefix(string parameterName)
    {
        // The prefix is fixed, e.g. "Width" becomes "CustomParameter$Width"; a null name yields
        // just the prefix, since string concatenation treats null as empty.
        var trimmedKey = "CustomParameter$" + parameterName;

        return trimmedKey;
    }

    public static Func<object, string> GetStatusLabelSelector()
    {
        // Non-string inputs and unmatched strings map to null; the first three keys share one
        // label, and the next two share the label also used as the login caption in RunExport.
        return o =>
        {
            var value = o as string;
            if (value == null)
            {
                return null;
            }
            if (value == StringResolver.Decode(344067247) || value == StringResolver.Decode(344067288) || value == StringResolver.Decode(344067268))
            {
                return StringResolver.Decode(344066832);
            }
            if (value == StringResolver.Decode(344067314))
            {
                return StringResolver.Decode(344066855);
            }
            if (value == StringResolver.Decode(344067327))
            {
                return StringResolver.Decode(344066855);
            }
            if (value == StringResolver.Decode(344067300))
            {
                return StringResolver.Decode(344066895);
            }
            return null;
        };
    }

    internal static ElementRequest ExecuteExport(Document doc, FormatProfile rpcClient, Func<Vector3D, BoxUpload.UploadSession> ShowSettings, Func<BoxUpload.UploadSession> quickUpload)
    {
        var dbePdfPath = GetDocumentFileName(doc);
        // A document without a file name stops the export with a warning.
        if (dbePdfPath == string.Empty || dbePdfPath == null)
        {
            TaskDialog.Show(StringResolver.Decode(344069220), StringResolver.Decode(344069264));
            return null;
        }
        // One client per format in Session, each created with an empty model path and used only
        // for the version check.
        var models = new List<ExceptionThrowingComparer>();
        foreach (TextPreset location in Session.Formats())
        {
            models.Add(new ExceptionThrowingComparer(string.Empty, location.GetCode()));
        }

        var retry = 0;
        var checkedVersion = false;
        var canParseCookie = false;
        do
        {
            try
            {
                // The first client reporting a valid version ends the scan; only if none does is
                // the user asked whether to open rpcClient's Description through Process.Start.
                foreach (var m in models)
                {
                    if (!m.GetVersionInfo(StringResolver.Decode(344073041)).VersionValid) continue;
                    canParseCookie = true;
                    break;
                }
                if (!canParseCookie)
                {
                    if (MessageBox.Show(StringResolver.Decode(344076808), StringResolver.Decode(344068903), MessageBoxButton.YesNo)
                        == MessageBoxResult.Yes)
                    {
                        Process.Start(rpcClient.Description());
                    }
                    return null;
                }
                checkedVersion = true;
            }
            catch
            {
                // Any exception during the version check aborts with an error dialog rather than
                // trying the next client.
                TaskDialog.Show(StringResolver.Decode(344068959), StringResolver.Decode(344068983));
                return null;
            }
            if (checkedVersion) break;
        } while (retry++ < 3);

        var siteCenter = ComputeSiteCenter(doc);
        var CamSpawn = Vector3D.Zero();
        var dir = 0.0;
        // CamSpawn and dir are filled by CollectBasePointData; an empty result stops the export
        // with a warning.
        var aria = CollectBasePointData(doc, out CamSpawn, out dir);
        if (aria.Count == 0)
        {
            TaskDialog.Show(StringResolver.Decode(344068903), StringResolver.Decode(344069048));
            return null;
        }
        var projectInfoUniqueId = doc.ProjectInformation.UniqueId.ToString();
        // The watcher runs while the wizard is shown and is stopped once the build loop ends.
        var timer = DialogService.GetInstance().StartWindowWatcher(title => title.StartsWith(StringResolver.Decode(344066970)));
        var settings = ShowSettings(CamSpawn);
        if (!settings.IsValid) return null;
        SiteRestrictions restrictions;
        // The site center is passed negated, and whether a quickUpload callback exists is passed
        // as a flag.
        var ret = BuildExportPackage(settings, aria, CamSpawn, dir, -siteCenter, projectInfoUniqueId, quickUpload != null, out restrictions, true);
        // An Exported outcome reopens the wizard with its current state and rebuilds; the loop
        // ends on null or any other outcome, and a null or invalid session from the wizard aborts.
        while (ret != null && (ret.Kind == ExportOutcome.Exported && quickUpload != null))
        {
            settings = quickUpload();
            if (settings == null || !settings.IsValid) return null;
            ret = BuildExportPackage(settings, aria, CamSpawn, dir, -siteCenter, projectInfoUniqueId, quickUpload != null, out restrictions, true);
        }
        timer.Stop();
        if (ret == null) return null;
        // An empty step list gets PACKAGING, so a returned result always carries at least one
        // step.
        if (ret.Items.Count == 0) ret.Items.Add(BuildStep.PACKAGING);
        try
        {
            // For Failed or Success outcomes, the subtitle plus the primary log id go through
            // RemoveByName with the session's ModelPath and the primary format; any error here is
            // ignored so the result is still returned.
            if (ret.Kind == ExportOutcome.Failed || ret.Kind == ExportOutcome.Success)
                new ExceptionThrowingComparer(settings.ModelPath, Session.PrimaryFormat().GetCode())
                    .RemoveByName(ret.Subtitle + "&LogId=" + ErrorLogger.GetInstance().ReadPrimaryLog());
        }
        catch (Exception)
        {
        }

        // RunExport stores this as ExportResult for the progress window.
        return ret;
    }
}
