/*
 * Drives an export of the active Revit document. Run opens a command handle, builds a BuildSession
 * and calls RunExport. RunExport checks version info through one KeywordGuard per config, computes
 * a model center and base-point XML, asks the caller's delegates for ExportOptions, and repeats
 * while the outcome requests new options. A non-null report is kept in static fields and shown in
 * a BuildProgressWindow on Revit's next Idling event, whose handler unsubscribes itself and clears
 * the cache. Separate helpers write metadata XML files and close matching task dialogs.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

using PluginCore.RPC;

using SetupWizard;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

public sealed partial class ExportJob
{
    public static bool IsEnabled;
    public static Units DisplayUnits;
    /// <summary>
    /// Assigned in Run before RunExport runs; RunExport reads its configs through this field as
    /// well as through its session parameter, and OnIdling passes it to the progress window.
    /// </summary>
    internal static BuildSession ProjectTable;
    /// <summary>
    /// SessionId and SessionPort are copied from the wizard context in Run and read only by
    /// OnIdling, so they hold the values from the last run that produced a report.
    /// </summary>
    private static string SessionId;
    private static int SessionPort;
    private static IPrintSetting PrintSetting;
    public static string DefaultText = StringTable.cxg(-417513361);
    private static System.Windows.Media.ImageSource SmallIcon = null;
    private static System.Windows.Media.ImageSource LargeIcon = null;
    /// <summary>
    /// Set by Run when an export returns a report, and reset to null by OnIdling after the window
    /// is shown or fails, so each report is displayed at most once.
    /// </summary>
    public static ReportRequest CachedResult = null;
    private static int ExportVersion = 1;
    internal static Dictionary<View, int> ViewIndexes = new Dictionary<View, int>();

    public static ExportResult2 SaveUploadMetadata(string folder, PririLorFile file, string pdfFilePath, int? uploadLogId, int? packageId)
    {
        // Each property list entry is converted by the shared DelegateCache converter; uploadLogId
        // and packageId are copied through as given, null included.
        BoxUploadMetaData metadata = new BoxUploadMetaData
        {
            Filename = file.Name,
            FolderID = file.FolderID,
            MasterID = file.MasterID,
            AreaFileID = file.AreaFileID,
            Properties = file.Properties.Select(DelegateCache.Instance.ToKeyValue).ToList(),
            StatusCodeID = file.SelectedStatusID,
            DbePdfFilePath = pdfFilePath,
            UploadLogID = uploadLogId,
            SelectedPackageID = packageId
        };
        // SaveFmMetadata uses the same string-table key for its file name, so both methods write
        // to one path in a given folder and the later call overwrites the earlier file.
        string fileName = StringTable.cxg(-417505884);
        string path = Path.Combine(folder, fileName);
        XmlValueSerializer serializer = new XmlValueSerializer();
        XElement root = serializer.ToElement(metadata, fileName);
        XDocument document = new XDocument();
        document.Add(root);
        document.Save(path);
        // The result carries only the bare file name, not the combined path, so callers must pair
        // it with the folder themselves.
        return new ExportResult2(fileName);
    }

    public static ExportResult2 SaveFmMetadata(string folder, SetupWizard.ExportOptions options)
    {
        // ManualFmImport is always set to true here; the other values come straight from the
        // wizard options.
        FmMetaData metadata = new FmMetaData
        {
            RoomMappings = options.mwx.Select(DelegateCache.Instance.ToRevitFmRoomMapping).ToList(),
            RoomLevelMappings = options.mwy.Select(DelegateCache.Instance.ToRoomLevelMapping).ToList(),
            SubmitChanges = options.mww,
            UpdateAreas = options.mwv,
            ManualFmImport = true,
            BuildingBaseId = options.mvw
        };
        string fileName = StringTable.cxg(-417505884);
        string path = Path.Combine(folder, fileName);
        XmlValueSerializer serializer = new XmlValueSerializer();
        XElement root = serializer.ToElement(metadata, fileName);
        XDocument document = new XDocument();
        document.Add(root);
        document.Save(path);
        return new ExportResult2(fileName);
    }

    /// <summary>
    /// The out values fall back to Point3D.dqu() and a raw angle of 0 when no base point qualifies,
    /// so the returned angle is then exactly π/2.
    /// </summary>
    public static List<XElement> CollectBasePoints(Document document, out Point3D basePoint, out double angle)
    {
        basePoint = Point3D.dqu();
        angle = 0d;
        FilteredElementCollector collector = new FilteredElementCollector(document);
        List<XElement> result = new List<XElement>();

        IEnumerable<BasePoint> basePoints = collector
            .WhereElementIsNotElementType()
            .WherePasses(new ElementClassFilter(typeof(BasePoint)))
            .OfType<BasePoint>();

        foreach (BasePoint point in basePoints)
        {
            bool isShared = point.IsShared;
            bool hasAngle = false;
            double eastWest = 0d;
            double northSouth = 0d;
            double pointAngle = 0d;
            double elevation = 0d;
            string angleText = string.Empty;

            // Only built-in parameters are read; shared or project parameters have no
            // InternalDefinition and are skipped.
            foreach (Parameter parameter in point.Parameters)
            {
                InternalDefinition definition = parameter.Definition as InternalDefinition;
                if (definition == null)
                {
                    continue;
                }

                switch (definition.BuiltInParameter)
                {
                    case BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM:
                        northSouth = parameter.AsDouble();
                        break;
                    case BuiltInParameter.BASEPOINT_EASTWEST_PARAM:
                        eastWest = parameter.AsDouble();
                        break;
                    case BuiltInParameter.BASEPOINT_ELEVATION_PARAM:
                        elevation = parameter.AsDouble();
                        break;
                    case BuiltInParameter.BASEPOINT_ANGLETON_PARAM:
                        pointAngle = parameter.AsDouble();
                        angleText = parameter.AsString();
                        hasAngle = true;
                        break;
                }
            }

            // The text form of the angle is parsed only when the numeric value is 0. For example,
            // "12,5" followed by the table suffix becomes "12.5", which gives 12.5 × π / 180 ≈
            // 0.218 radians. If parsing fails, a message is shown and the angle stays 0.
            if (!string.IsNullOrEmpty(angleText) && pointAngle == 0d)
            {
                if (angleText.EndsWith(StringTable.cxg(-417513346)))
                {
                    if (!double.TryParse(angleText.Substring(0, angleText.Length - 1).Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out pointAngle))
                    {
                        System.Windows.Forms.MessageBox.Show(StringTable.cxg(-417513354));
                    }
                    pointAngle = pointAngle * Math.PI / 180d;
                }
                else
                {
                    // Text that is not empty but lacks the expected suffix only triggers a
                    // message; the angle is left at its numeric value of 0.
                    System.Windows.Forms.MessageBox.Show(StringTable.cxg(-417513386));
                }
            }

            BoundingBoxXYZ boundingBox = point.get_BoundingBox(null);
            XElement element = new XElement(StringTable.cxg(-417513083));
            // Coordinates are reordered so elevation becomes the second component: east-west,
            // elevation, north-south. The bounding-box center below is reordered the same way as
            // Y, Z, X.
            XYZ position = UnitConverter.FeetToMetres(new XYZ(eastWest, elevation, northSouth));
            XYZ center = new XYZ(0d, 0d, 0d);
            element.SetAttributeValue(StringTable.cxg(-417506032), UnitConverter.FormatXYZ(position));
            element.SetAttributeValue(StringTable.cxg(-417513067), pointAngle.ToString(StringTable.cxg(-417512988), CultureInfo.InvariantCulture));
            // A base point without a bounding box is still exported, but without the center
            // attribute. It can also never set the out values.
            if (boundingBox != null)
            {
                XYZ middle = (boundingBox.Min + boundingBox.Max) / 2d;
                center = UnitConverter.FeetToMetres(new XYZ(middle.Y, middle.Z, middle.X));
                element.SetAttributeValue(StringTable.cxg(-417512971), UnitConverter.FormatXYZ(center));
            }
            element.SetAttributeValue(StringTable.cxg(-417513014), isShared.ToString());
            result.Add(element);

            // Only a non-shared point with a bounding box sets basePoint and angle; if several
            // qualify, the last one wins. Its angle is negated and combined with the position and
            // the center through PointMath.
            if (!isShared && boundingBox != null)
            {
                if (hasAngle)
                {
                    angle = -pointAngle;
                }
                basePoint = AngleConverter.fln(position);
                basePoint = basePoint - PointMath.cfc(angle).cfh(AngleConverter.fln(center));
                basePoint = PointMath.cfc(Math.PI / 2d).cfh(basePoint);
            }
        }

        // π/2 is always added at the end. For a qualifying point at 0.5236 radians, angle becomes
        // −0.5236 and then 1.0472.
        angle = angle + Math.PI / 2d;
        return result;
    }

    public static Point3D ComputeCenterPoint(Document document)
    {
        List<XYZ> centers = new List<XYZ>();
        XYZ sum = XYZ.Zero;
        // The first pass looks only at walls, the listed MEP curve categories and the category
        // given by its numeric id.
        List<ElementFilter> filters = new List<ElementFilter>
        {
            new ElementCategoryFilter(BuiltInCategory.OST_Walls),
            new ElementCategoryFilter((BuiltInCategory)(-2008163)),
            new ElementCategoryFilter(BuiltInCategory.OST_CableTray),
            new ElementCategoryFilter(BuiltInCategory.OST_Conduit),
            new ElementCategoryFilter(BuiltInCategory.OST_PipeCurves),
            new ElementCategoryFilter(BuiltInCategory.OST_DuctCurves)
        };
        FilteredElementCollector collector = new FilteredElementCollector(document).WherePasses(new LogicalOrFilter(filters));

        // The try wraps the whole loop, so an exception keeps the centers gathered so far and ends
        // the pass early.
        try
        {
            // At most 100 elements are sampled. For example, centers at (0,0,0) and (10,20,4) feet
            // average to (5,10,2) feet before conversion to metres.
            foreach (Element element in collector.Where(DelegateCache.Instance.HasBoundingBox).Take(100))
            {
                BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);
                XYZ center = (boundingBox.Min + boundingBox.Max) / 2d;
                centers.Add(center);
                sum += center;
            }
        }
        catch (Exception ex)
        {
            AppLogger.GetInstance().Log(string.Concat(StringTable.cxg(-417512999), ex.ToString(), StringTable.cxg(-417500752), ex.StackTrace), null, true, true);
        }

        Func<Element, bool> isExportable = DelegateCache.Instance.IsExportableElement;
        // If the first pass found nothing, up to 100 element types that pass IsExportableElement
        // are used instead.
        if (centers.Count < 1)
        {
            try
            {
                AppLogger.GetInstance().Log(StringTable.cxg(-417513158), null, false, true);
                foreach (Element element in new FilteredElementCollector(document).WhereElementIsElementType().Where(isExportable).Take(100))
                {
                    BoundingBoxXYZ boundingBox = element.get_BoundingBox(null);
                    XYZ center = (boundingBox.Min + boundingBox.Max) / 2d;
                    centers.Add(center);
                    sum += center;
                }
            }
            catch (Exception ex)
            {
                AppLogger.GetInstance().Log(string.Concat(StringTable.cxg(-417512999), ex.ToString(), StringTable.cxg(-417500752), ex.StackTrace), null, true, true);
            }
        }

        // With no centers at all, Point3D.dqu() is returned after logging, so callers always get a
        // value.
        if (centers.Count < 1)
        {
            AppLogger.GetInstance().Log(StringTable.cxg(-417513140), null, false, true);
            return Point3D.dqu();
        }

        sum /= (double)centers.Count;
        Point3D result = AngleConverter.fln(UnitConverter.FeetToMetres(sum)).oxw;
        // The vertical component is zeroed after conversion, so only a horizontal offset is
        // returned. RunExport passes it in negated form.
        result.Y = 0d;
        return result;
    }

    private static bool IsCategoryDefined(Element element)
    {
        // An element without a category is tested with id 0.
        int categoryId = element.Category != null ? element.Category.Id.IntegerValue : 0;
        return Enum.IsDefined(typeof(BuiltInCategory), categoryId);
    }

    internal static void Run(UIApplication application)
    {
        ExportLauncher launcher = new ExportLauncher();
        launcher.UiApplication = application;
        GetStatusLabelSelector();
        PluginHost.CommandHandle command = PluginEntry.CreateCommand(StringTable.cxg(-417506151), Process.GetCurrentProcess().MainWindowHandle);
        // A null command handle ends the run silently, before any wizard context or session is
        // created.
        if (command == null)
        {
            return;
        }

        launcher.pendingRequest = new WizardContext();
        launcher.pendingRequest.mkz().mvr = command.mti();
        ProjectTable = new BuildSession(command.mtk());
        launcher.pendingRequest.mlj(launcher.UiApplication.ActiveUIDocument.Document);
        // The launcher supplies both option delegates: SubmitRequest receives the base point, and
        // SubmitCurrent provides later options.
        ReportRequest report = RunExport(launcher.UiApplication.ActiveUIDocument.Document, ProjectTable, launcher.SubmitRequest, launcher.SubmitCurrent);
        launcher.pendingRequest.Close();
        if (report == null)
        {
            return;
        }

        CachedResult = report;
        // The session id and port are read from the wizard context after Close, and only when a
        // report exists, so OnIdling sees values matching CachedResult.
        SessionId = launcher.pendingRequest.mkz().mvr;
        SessionPort = launcher.pendingRequest.mkz().mvv;
        // The progress window is not shown here; it waits for the next Idling event, where
        // OnIdling detaches itself.
        launcher.UiApplication.Idling += OnIdling;
    }

    public static void OnDialogBoxShowing(object sender, DialogBoxShowingEventArgs args)
    {
        TaskDialogShowingEventArgs taskDialogArgs = args as TaskDialogShowingEventArgs;
        if (taskDialogArgs == null)
        {
            return;
        }

        // A task dialog is closed when its id matches or when its message ends with the table
        // suffix. The single | evaluates both tests. Dialogs that are not task dialogs pass
        // through unchanged.
        if (taskDialogArgs.DialogId.Equals(StringTable.cxg(-417512874)) | taskDialogArgs.Message.EndsWith(StringTable.cxg(-417512549)))
        {
            taskDialogArgs.OverrideResult((int)TaskDialogResult.Close);
        }
    }

    public static string Prefix(string value)
    {
        return StringTable.cxg(-417512505) + value;
    }

    public static Func<object, string> GetStatusLabelSelector()
    {
        // The returned selector maps a non-string or unrecognised value to null. Three values
        // share one label, two others share the label also used as the command name in Run, and
        // one more has its own label.
        return value =>
        {
            string text = value as string;
            if (text == null)
            {
                return null;
            }
            if (text == StringTable.cxg(-417506543) || text == StringTable.cxg(-417506458) || text == StringTable.cxg(-417506438))
            {
                return StringTable.cxg(-417506130);
            }
            if (text == StringTable.cxg(-417506484))
            {
                return StringTable.cxg(-417506151);
            }
            if (text == StringTable.cxg(-417506495))
            {
                return StringTable.cxg(-417506151);
            }
            if (text == StringTable.cxg(-417506470))
            {
                return StringTable.cxg(-417506063);
            }
            return null;
        };
    }

    internal static ReportRequest RunExport(Document document, BuildSession session, Func<Point3D, SetupWizard.ExportOptions> requestOptions, Func<SetupWizard.ExportOptions> nextOptions)
    {
        // Without a sheet file name the export stops before any version check or geometry work.
        string sheetFileName = GetSheetFileName(document);
        if (string.IsNullOrEmpty(sheetFileName))
        {
            TaskDialog.Show(StringTable.cxg(-417512486), StringTable.cxg(-417512658));
            return null;
        }

        List<KeywordGuard> guards = new List<KeywordGuard>();
        foreach (ExportConfig config in ProjectTable.jvc())
        {
            guards.Add(new KeywordGuard(string.Empty, config.esk()));
        }

        int attempt = 0;
        bool connected = false;
        bool versionValid = false;
        do
        {
            try
            {
                // One guard with valid version info is enough. If none is valid, the user may open
                // the session's target through Process.Start, and the export returns null either
                // way.
                foreach (KeywordGuard guard in guards)
                {
                    if (guard.GetVersionInfo(StringTable.cxg(-417499921)).VersionValid)
                    {
                        versionValid = true;
                        break;
                    }
                }
                if (!versionValid)
                {
                    if (System.Windows.MessageBox.Show(StringTable.cxg(-417503818), StringTable.cxg(-417512295), System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                    {
                        Process.Start(session.jvi());
                    }
                    return null;
                }
                connected = true;
            }
            catch
            {
                TaskDialog.Show(StringTable.cxg(-417512223), StringTable.cxg(-417512247));
                return null;
            }
            if (connected)
            {
                break;
            }
        }
        while (attempt++ < 3);

        Point3D center = ComputeCenterPoint(document);
        Point3D basePoint;
        double angle;
        List<XElement> basePoints = CollectBasePoints(document, out basePoint, out angle);
        if (basePoints.Count == 0)
        {
            TaskDialog.Show(StringTable.cxg(-417512295), StringTable.cxg(-417512442));
            return null;
        }

        string projectId = document.ProjectInformation.UniqueId.ToString();
        // The timer from DialogService is started before the options prompt and stopped after the
        // option loop ends.
        System.Timers.Timer timer = DialogService.bqo().bqy(DelegateCache.Instance.StartsWithPrefix);
        // The wizard receives the base point from CollectBasePoints. If mxt is false, the user has
        // ended the export.
        SetupWizard.ExportOptions options = requestOptions(basePoint);
        if (!options.mxt)
        {
            return null;
        }

        SiteRestrictions restrictions;
        ReportRequest report = RunExport(options, basePoints, basePoint, angle, -center, projectId, nextOptions != null, out restrictions, true);
        // Outcome 4 means the export should run again with new options. Each pass asks nextOptions
        // again, and a null or ended options object aborts with null. Without nextOptions, a first
        // result of kind 4 is returned as is.
        while (report != null && report.Kind == (ExportOutcome)4 && nextOptions != null)
        {
            options = nextOptions();
            if (options == null || !options.mxt)
            {
                return null;
            }
            report = RunExport(options, basePoints, basePoint, angle, -center, projectId, nextOptions != null, out restrictions, true);
        }

        timer.Stop();
        if (report == null)
        {
            return null;
        }
        // An empty entry list gets PACKAGING so callers always see at least one step.
        if (report.Entries.Count == 0)
        {
            report.Entries.Add(BuildStep.PACKAGING);
        }

        try
        {
            // For outcome kinds 1 and 3, the session is released with the report name, a separator
            // and the current log file text. Any failure is ignored so the report is still
            // returned.
            if (report.Kind == (ExportOutcome)1 || report.Kind == (ExportOutcome)3)
            {
                new KeywordGuard(options.mvr, ProjectTable.jve().esk()).ReleaseSession(report.Name + StringTable.cxg(-417501159) + AppLogger.GetInstance().ReadLogFile());
            }
        }
        catch (Exception)
        {
        }

        return report;
    }

    private static void OnIdling(object sender, IdlingEventArgs args)
    {
        try
        {
            UIApplication application = sender as UIApplication;
            if (application != null)
            {
                // Detaching first means the handler runs once per Run call, even if showing the
                // window throws.
                application.Idling -= OnIdling;
            }

            if (CachedResult != null)
            {
                BuildProgressWindow window = new BuildProgressWindow(SessionId, SessionPort, ProjectTable);
                window.ShowBuildResult(CachedResult);
                // Without a sender application, the window position is passed as null for both
                // coordinates.
                int? left = application != null ? application.ActiveUIDocument.Application.MainWindowExtents.Left : (int?)null;
                int? top = application != null ? application.ActiveUIDocument.Application.MainWindowExtents.Top : (int?)null;
                DialogService.bqo().bqv(window, left, top);
            }
        }
        catch (Exception)
        {
        }

        // The cache is cleared outside the try, so it is reset even when building or showing the
        // window fails.
        CachedResult = null;
    }
}
