using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using PluginCore.RPC;
using ExportSettings = SetupWizard.ExportOptions;

public sealed partial class ExportJob
{
    /// <summary>
    /// Runs the whole export in two phases. The first builds local packages and can stop early with
    /// Failed or Cancelled. The second uploads them. Every return goes through ReportRequest, so a
    /// caller gets a status rather than an exception. siteRestriction is always assigned, even on
    /// early failure paths.
    /// </summary>
    private static ReportRequest RunExport(ExportSettings settings, List<XElement> exportStructureAbove, Point3D projectOrigin, double rotation, Point3D basePoint, string mainFileId, bool showUI, out SiteRestrictions siteRestriction, bool remakeModelIfOpen)
    {
        TempStorage.CleanStaleDirectories();
        AppLogger.GetInstance().Log(StringTable.Get(-417512334), null, false, true);
        Document doc = settings.GetDocument();
        if (remakeModelIfOpen)
        {
            doc.Regenerate();
        }
        // The project number's UTF-8 bytes are passed to every exporter as settingsData.
        byte[] settingsData = Encoding.UTF8.GetBytes(settings.ProjectNumber);
        string documentName = GetSheetFileName(doc);
        AppLogger.GetInstance().Log(StringTable.Get(-417504120) + AuthApi.ExtractLoginName(settings.AccessToken) + StringTable.Get(-417504097) + settings.ProjectId.ToString() + StringTable.Get(-417504024) + settings.ModelId.ToString() + StringTable.Get(-417504008) + documentName + StringTable.Get(-417504055) + doc.Application.VersionName + StringTable.Get(-417505237) + doc.Application.VersionBuild + StringTable.Get(-417505237) + string.Format(StringTable.Get(-417512360), settings.PluginVersion), null, false, true);

        siteRestriction = new SiteRestrictions();
        int polygonCount = 0;
        int roomCount = 0;
        int grossPolygonCount = 0;
        double roomArea = 0d;
        string fileLogData = string.Empty;
        string boundingVolume = null;
        List<BuildStep> steps = new List<BuildStep>();

        List<DrawingInfo> drawingInfo = new List<DrawingInfo>();
        Dictionary<int, LevelInfo> levelMap = new Dictionary<int, LevelInfo>();
        List<LevelInfo> levelInfo = new List<LevelInfo>();

        // This is lazily evaluated. It is enumerated again for validation and for the delete ids
        // sent in UploadFragments.
        IEnumerable<ExportSettings.ExportItem> itemsToDelete = settings.Views.Concat(settings.Sheets).Where(DelegateCache.Instance.IsMarkedForDelete);
        Dictionary<string, string> drawingLogMessages = new Dictionary<string, string>();
        Dictionary<string, string> updatedInternalViews = new Dictionary<string, string>();
        Dictionary<string, string> geometrySelections = new Dictionary<string, string>();

        ExportOptions mainPackage = null;
        List<ExportOptions> packages = new List<ExportOptions>();
        bool hasModelFiles = false;
        KeywordGuard client;
        try
        {
            client = settings.GetServiceClient();
            siteRestriction = client.GetSiteRestrictions(settings.ProjectId, settings.ModelId);
            if (siteRestriction == null)
            {
                AppLogger.GetInstance().Log(StringTable.Get(-417512004), null, false, false);
                return ReportRequest.CreateFull(ExportStatus2.Failed, StringTable.Get(-417511956), steps, fileLogData);
            }

            string message;
            // A true result means the version check failed; the message becomes the failure text.
            if (verifyRegularExportVersion(settings, siteRestriction, out message))
            {
                steps.Add(BuildStep.EXPORTVIEWS);
                return ReportRequest.CreateFull(ExportStatus2.Failed, message, steps, fileLogData);
            }

            if (settings.UploadSettings != null)
            {
                if (settings.UploadSettings.UploadAllHiddden)
                {
                    AppLogger.GetInstance().Log(StringTable.Get(-417511944), null, false, true);
                    // Replaces ModelFiles before validation, so ValidateUpload sees the rebuilt
                    // list.
                    settings.ModelFiles = BuildUploadRequest(settings);
                }

                AppLogger.GetInstance().Log(StringTable.Get(-417511982), null, false, true);
                List<string> validationProblems = ValidateUpload(settings, itemsToDelete.Select(f => f.DrawingExternalId).ToList());
                if (validationProblems != null && validationProblems.Any())
                {
                    // In preview mode, a single specific validation problem is tolerated and the
                    // export continues. Any other problem, or more than one, stops the export.
                    // With UI the result is Cancelled after a message box; without UI it is
                    // Failed.
                    if (!settings.Session.IsPreviewMode() || validationProblems.Count > 1 || !validationProblems.Contains(StringTable.Get(-417497295)))
                    {
                        if (showUI)
                        {
                            MessageBox.Show(StringTable.Get(-417512137) + string.Join(StringTable.Get(-417501159), validationProblems), StringTable.Get(-417512486));
                            return ReportRequest.CreateFull(ExportStatus2.Cancelled, string.Join(StringTable.Get(-417501159), validationProblems), steps, fileLogData);
                        }
                        return ReportRequest.CreateFull(ExportStatus2.Failed, string.Join(StringTable.Get(-417501159), validationProblems), steps, fileLogData);
                    }
                }

                hasModelFiles = settings.ModelFiles.Any();
                // The external id is looked up only when it isn't set yet. A non-null Item2 is an
                // error message that stops the export.
                if (hasModelFiles && settings.UploadSettings.ShowUploadLogTextBox && !settings.ExternalId.HasValue)
                {
                    Tuple<int?, string> lookup = LookupExternalId(settings, settings.ExternalReference);
                    if (lookup.Item2 != null)
                    {
                        if (showUI)
                        {
                            MessageBox.Show(lookup.Item2, StringTable.Get(-417512486));
                            return ReportRequest.CreateFull(ExportStatus2.Cancelled, lookup.Item2, steps, fileLogData);
                        }
                        return ReportRequest.CreateFull(ExportStatus2.Failed, lookup.Item2, steps, fileLogData);
                    }
                    settings.ExternalId = lookup.Item1;
                }
            }

            AppLogger.GetInstance().Log(StringTable.Get(-417512090), null, false, true);
            if (settings.ExportModel)
            {
                mainPackage = new ExportOptions();
                string roomLog;
                // Rooms go into the main package only when the export is not model-only. They set
                // roomArea, roomCount and grossPolygonCount.
                if (!settings.ModelOnly && settings.ExportRooms)
                {
                    mainPackage.UseNativeExport = true;
                    steps.Add(BuildStep.EXPORTROOMS);
                    AppLogger.GetInstance().Log(StringTable.Get(-417512122), null, false, true);
                    mainPackage.entries.Add(ExecuteAndCollect(doc, settingsData, mainPackage.GetWorkingFolder(), settings.RoomNameParameter, settings.GetRoomParameterMap(), settings.RoomNumberParameter, out roomArea, out roomLog, out roomCount, out grossPolygonCount, AngleConverter.ToXyz(basePoint)));
                    fileLogData += roomLog;
                }

                View3D view3D = settings.View3DId.HasValue ? settings.GetDocument().GetElement(new ElementId(settings.View3DId.Value)) as View3D : null;
                if (view3D != null)
                {
                    mainPackage.UseNativeExport = true;
                    ElementIdMap elementIds = new ElementIdMap();
                    steps.Add(BuildStep.EXPORT3D);
                    AppLogger.GetInstance().Log(StringTable.Get(-417511764) + view3D.Name + StringTable.Get(-417500218), null, false, true);
                    string mainFileName = StringTable.Get(-417511759);
                    FaceSignatureCache faceCache = new FaceSignatureCache(AngleConverter.ToXyz(basePoint));
                    Exporter3D exporter = new Exporter3D();
                    exporter.ElementIds = elementIds;
                    double exportedArea = 0d;
                    List<XYZ> exportedPoints = new List<XYZ>();
                    polygonCount = exporter.Export(doc, Path.Combine(mainPackage.GetWorkingFolder(), mainFileName), false, remakeModelIfOpen, view3D, out exportedArea, exportedPoints, 1f, AngleConverter.ToXyz(basePoint), faceCache);
                    if (faceCache.failureCount > 0)
                    {
                        AppLogger.GetInstance().Log(StringTable.Get(-417511807) + faceCache.failureCount.ToString() + StringTable.Get(-417511782), null, false, true);
                    }

                    AppLogger.GetInstance().Log(StringTable.Get(-417511732), null, false, true);
                    string sheetRotation;
                    // Computes the rotation stored on the main file and the bounding volume. That
                    // volume is used for the overlap check and is sent with the main fragment.
                    ComputeSheetRotation(exportedPoints, -basePoint, 0.5, projectOrigin, rotation, out sheetRotation, out boundingVolume);

                    // Converts a bounding-volume XML element into a footprint. The extent is grown
                    // by padding on each side, so 2 * padding per axis. Corners are halved before
                    // rotation, so they lie at plus or minus half the padded extent around the
                    // center. It throws if the root element name doesn't match.
                    Func<string, double, Footprint> toFootprint = (volumeXml, padding) =>
                    {
                        XElement volume = XElement.Parse(volumeXml);
                        if (volume.Name.LocalName.ToLower() != StringTable.Get(-417506250))
                        {
                            throw new Exception(StringTable.Get(-417506304) + volumeXml);
                        }
                        Point3D center = Point3D.Parse(volume.Attribute(StringTable.Get(-417506204)).Value);
                        Point3D extent = Point3D.Parse(volume.Attribute(StringTable.Get(-417506181)).Value) + new Point3D(padding * 2d, padding * 2d, padding * 2d);
                        PointMath transform = PointMath.FromAngle(double.Parse(volume.Attribute(StringTable.Get(-417506228)).Value, CultureInfo.InvariantCulture));
                        Point3D[] corners = new Point3D[]
                        {
                            new Point3D(-extent.X, -extent.Y, -extent.Z),
                            new Point3D(-extent.X, extent.Y, extent.Z),
                            new Point3D(extent.X, 0d, -extent.Z),
                            new Point3D(extent.X, 0d, extent.Z)
                        };
                        Footprint footprint = new Footprint();
                        foreach (Point3D corner in corners)
                        {
                            footprint.AddPoint(center + transform.Apply(corner * 0.5));
                        }
                        return footprint;
                    };

                    // The own model gets 20 units of padding while other models get 0. This makes
                    // overlap detection more generous for the model being exported.
                    Footprint mainFootprint = toFootprint(boundingVolume, 20d);
                    if (showUI)
                    {
                        AppLogger.GetInstance().Log(StringTable.Get(-417511723), null, false, true);
                        int overlapping = 0;
                        int separate = 0;
                        foreach (ViewBuildingModel model in client.GetViewBuildingModels(settings.ProjectId))
                        {
                            if (settings.ModelId != model.ID && !string.IsNullOrEmpty(model.MainUpload?.BoundingVolume))
                            {
                                // Another model's volume that can't be parsed is skipped. It
                                // counts as neither overlapping nor separate.
                                try
                                {
                                    Footprint otherFootprint = toFootprint(model.MainUpload.BoundingVolume, 0d);
                                    if (mainFootprint.Intersects(otherFootprint))
                                    {
                                        overlapping++;
                                    }
                                    else
                                    {
                                        separate++;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        // Ask only when every comparable model is separate and at least one
                        // exists. Answering Yes cancels the export, and the returned report has no
                        // steps or log data.
                        if (separate > 0 && overlapping == 0 && MessageBox.Show(StringTable.Get(-417511882), StringTable.Get(-417511525), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            return ReportRequest.CreateFull(ExportStatus2.Cancelled, StringTable.Get(-417511449), null, null);
                        }
                    }

                    steps.Add(BuildStep.VALIDATION_COMPLEXITY);
                    AppLogger.GetInstance().Log(StringTable.Get(-417511438), null, false, true);
                    // This is a hard cap of 120,000,000 polygons, checked before the licence
                    // limit.
                    if (polygonCount > 120000000)
                    {
                        return ReportRequest.CreateFull(ExportStatus2.Failed, ErrorText.PolygonLimitExceeded(polygonCount), steps, fileLogData);
                    }
                    // Worked example of the overage: max 1,000,000, used 600,000 and this export
                    // 500,000 gives 1,100,000 / 1,000,000 * 100 - 100 = 10, so 10% over. If
                    // MaxBuildingPolygons is 0, the percentage is infinite.
                    if (polygonCount + siteRestriction.UsedBuildingPolygons > siteRestriction.MaxBuildingPolygons)
                    {
                        string limitMessage = string.Format(StringTable.Get(-417511466), Math.Ceiling((polygonCount + siteRestriction.UsedBuildingPolygons) * 100d / siteRestriction.MaxBuildingPolygons - 100d)) + StringTable.Get(-417501159)
                            + string.Format(StringTable.Get(-417511652), siteRestriction.MaxBuildingPolygons) + StringTable.Get(-417501159)
                            + string.Format(StringTable.Get(-417511609), siteRestriction.UsedBuildingPolygons) + StringTable.Get(-417501159)
                            + string.Format(StringTable.Get(-417511263), polygonCount) + StringTable.Get(-417511295);
                        return ReportRequest.CreateFull(ExportStatus2.Failed, limitMessage, steps, fileLogData);
                    }

                    steps.Add(BuildStep.PROPERTIES);
                    AppLogger.GetInstance().Log(StringTable.Get(-417511405), null, false, true);
                    FileReference2 layoutFile = SaveLayout(doc, settingsData, mainPackage.GetWorkingFolder(), elementIds, view3D, faceCache);
                    mainPackage.entries.Add(layoutFile);
                    // A failure in the grid and level package is only logged; the export goes on
                    // without it.
                    try
                    {
                        AppLogger.GetInstance().Log(StringTable.Get(-417511308), null, false, true);
                        NameOverrides gridPackage = CreateGridLevelPackage(doc, mainPackage.GetWorkingFolder(), settingsData, basePoint);
                        if (gridPackage != null)
                        {
                            mainPackage.entries.Add(gridPackage);
                        }
                    }
                    catch (Exception ex)
                    {
                        AppLogger.GetInstance().Log(ex.Message, null, true, true);
                    }

                    int curveFailures;
                    FileReference2 curveFile = CurveExporter.ExportCurves(doc, mainPackage.GetWorkingFolder(), elementIds, view3D, basePoint, out curveFailures);
                    if (curveFailures > 0)
                    {
                        AppLogger.GetInstance().Log(StringTable.Get(-417511807) + curveFailures.ToString() + StringTable.Get(-417511358), null, false, true);
                    }
                    if (curveFile != null)
                    {
                        mainPackage.entries.Add(curveFile);
                    }

                    int elementCount = elementIds.Count();
                    // 16777216 is 2^24. Reaching it only shows a dialog; the export isn't stopped.
                    if (elementCount >= 16777216)
                    {
                        Autodesk.Revit.UI.TaskDialog.Show(StringTable.Get(-417511032), StringTable.Get(-417511015));
                    }

                    MainFileEntry mainFile = new MainFileEntry(mainFileName, elementCount, polygonCount, exportedArea, sheetRotation);
                    mainFile.IsExternal = true;
                    // An already active entry at this point is treated as a conflict with the main
                    // file and aborts the export through the general handler.
                    if (mainPackage.entries.Any(DelegateCache.Instance.IsActive))
                    {
                        throw new Exception(StringTable.Get(-417511162) + mainPackage.projectId + StringTable.Get(-417511060) + mainPackage.entries.First(DelegateCache.Instance.IsVisible).FilePath + StringTable.Get(-417511102) + mainFile.FilePath);
                    }
                    mainPackage.entries.Add(mainFile);
                    mainPackage.archiveFileName = mainFile.FilePath;

                    XElement viewElement = new XElement(StringTable.Get(-417510743));
                    viewElement.SetAttributeValue(StringTable.Get(-417510743), view3D.Name);
                    viewElement.SetAttributeValue(StringTable.Get(-417510750), view3D.DetailLevel);
                    mainPackage.extraElements.Add(viewElement);
                }
                else
                {
                    // Without a 3D view, no polygons are reported, even if rooms were exported.
                    polygonCount = 0;
                    AppLogger.GetInstance().Log(StringTable.Get(-417510772), null, false, true);
                }

                // Exactly one model file may be flagged ModelFile, because Single throws
                // otherwise. If there is none, a new upload record is created only once per
                // settings object. With neither option, the export fails.
                if (hasModelFiles && settings.ModelFiles.Exists(f => f.ModelFile))
                {
                    PririLorFile modelFile = settings.ModelFiles.Single(f => f.ModelFile);
                    ExportResult2 metadata = SaveUploadMetadata(mainPackage.GetWorkingFolder(), modelFile, null, settings.ExternalId, settings.ExternalRevision);
                    mainPackage.entries.Add(metadata);
                }
                else if (settings.CanCreateUpload && !settings.UploadCreated)
                {
                    ExportResult2 metadata = SaveFmMetadata(mainPackage.GetWorkingFolder(), settings);
                    mainPackage.entries.Add(metadata);
                    settings.UploadCreated = true;
                }
                else
                {
                    return ReportRequest.CreateFull(ExportStatus2.Failed, StringTable.Get(-417510767), steps, fileLogData);
                }

                // mainFileId is set only after all entries are added. The exception message above
                // reads projectId before this assignment.
                mainPackage.projectId = mainFileId;
                mainPackage.sourceName = view3D != null ? view3D.UniqueId : string.Empty;
                packages.Add(mainPackage);
            }

            Dictionary<string, string> serverSelections = new Dictionary<string, string>();
            // These are the server's current selections per drawing. Add throws on a duplicate
            // DrawingExternalID, which lands in the generic catch.
            if (settings.CompareDrawingSelections)
            {
                DrawingExportSettings drawingSettings = settings.GetServiceClient().GetDrawingExportSettings(settings.ProjectId, settings.ModelId);
                foreach (ViewFragment fragment in drawingSettings.Sheets.Concat(drawingSettings.Views))
                {
                    string selection = ReadXmlAttribute(fragment.GeometrySelection);
                    if (selection != null)
                    {
                        serverSelections.Add(fragment.DrawingExternalID, selection);
                    }
                }
            }

            if (!settings.ModelOnly && (settings.Sheets.Count > 0 || settings.Views.Count > 0))
            {
                if (settings.Views.Count > 0)
                {
                    steps.Add(BuildStep.EXPORTVIEWS);
                }
                if (settings.Sheets.Count > 0)
                {
                    steps.Add(BuildStep.EXPORTSHEETS);
                }
                AppLogger.GetInstance().Log(StringTable.Get(-417510855) + (settings.SheetFormat != null ? settings.SheetFormat.ToString() : string.Empty) + StringTable.Get(-417510912) + (settings.ViewFormat != null ? settings.ViewFormat.ToString() : string.Empty) + StringTable.Get(-417500218), null, false, true);

                foreach (ExportSettings.ExportItem item in settings.Views.Concat(settings.Sheets))
                {
                    FileMatchFilter filter = new FileMatchFilter();
                    filter.Target = item;
                    // Items marked for delete produce no package. They are sent separately as ids
                    // in UploadFragments.
                    if (item.Action == ExportSettings.ExportItem.ItemAction.Delete)
                    {
                        continue;
                    }

                    ExportSettings.FormatSettings format = doc.GetElement(new ElementId(item.ViewId)) is ViewSheet ? settings.SheetFormat : settings.ViewFormat;
                    ExportOptions package = new ExportOptions();
                    string geometrySelection = string.Empty;
                    // Every item needs either a matching model file or permission to create an
                    // upload; otherwise the whole export fails.
                    if (!(hasModelFiles && settings.ModelFiles.Exists(filter.MatchesFile)) && !settings.CanCreateUpload)
                    {
                        return ReportRequest.CreateFull(ExportStatus2.Failed, StringTable.Get(-417510767), steps, fileLogData);
                    }

                    ExportSheetDrawing(item, package, settings, format, settingsData, projectOrigin, rotation, drawingInfo, levelInfo, levelMap, ref drawingLogMessages, ref geometrySelection, serverSelections, ref updatedInternalViews);
                    // A drawing is packaged only if it produced no log message and its geometry
                    // selection is new or changed. Unchanged drawings are left out of the upload.
                    if (!drawingLogMessages.ContainsKey(item.FileId)
                        && (!serverSelections.ContainsKey(item.DrawingExternalId) || serverSelections[item.DrawingExternalId] != geometrySelection))
                    {
                        package.projectId = item.FileId;
                        package.sourceName = null;
                        if (item.SourceElementId.HasValue && item.SourceElementId.Value > 0)
                        {
                            package.sourceName = doc.GetElement(new ElementId(item.SourceElementId.Value)).UniqueId;
                        }
                        // Add throws if two items share a FileId.
                        geometrySelections.Add(package.projectId, geometrySelection);
                        packages.Add(package);
                    }
                }
            }

            // Drawings that logged problems were already left out. The user must press OK to
            // continue without them, and anything else cancels.
            if (drawingLogMessages.Count > 0 && showUI)
            {
                string warning = string.Empty;
                if (drawingLogMessages.Count == 1)
                {
                    warning = StringTable.Get(-417510801) + drawingLogMessages.Values.First() + StringTable.Get(-417510789);
                }
                else if (drawingLogMessages.Count > 1)
                {
                    warning = StringTable.Get(-417510843) + string.Join(StringTable.Get(-417510832), drawingLogMessages.Values) + StringTable.Get(-417510491);
                }
                if (MessageBox.Show(warning + StringTable.Get(-417510474), StringTable.Get(-417510455), MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                {
                    return ReportRequest.CreateFull(ExportStatus2.Cancelled, StringTable.Get(-417510443), null, null);
                }
            }

            // Level info is replaced only when the licence allows levels. Otherwise the list stays
            // as filled by ExportSheetDrawing.
            if (siteRestriction.LevelsAllowed)
            {
                ApplyLevelInfo(settings, drawingInfo, levelMap, out levelInfo);
            }

            steps.Add(BuildStep.PACKAGING);
            foreach (ExportOptions package in packages)
            {
                package.projectName = documentName;
                package.extraElements.AddRange(exportStructureAbove);
                package.projectNumber = settings.ProjectNumber;
                package.projectOrigin = projectOrigin;
                package.rotation = rotation;
                package.basePoint = basePoint;
                package.Levels = levelInfo;
                // Each package gets a selection suffix. The main package has no entry in
                // geometrySelections, so its suffix comes from null.
                if (geometrySelections.ContainsKey(package.projectId))
                {
                    package.sourceName += settings.GetSelectionSuffix(geometrySelections[package.projectId]);
                }
                else
                {
                    package.sourceName += settings.GetSelectionSuffix(null);
                }
                package.ExportTo(doc.Application.VersionName + StringTable.Get(-417505237) + doc.Application.VersionBuild);
            }

            AppLogger.GetInstance().Log(StringTable.Get(-417510599), null, false, true);
            long totalSize = packages.Sum(p => DelegateCache.Instance.GetFileSize(p));
            // 734003200 bytes is 700 MiB (700 * 1024 * 1024). The message shows sizes in MiB using
            // integer division. SizeLimitException is caught below and reported as Failed.
            if (totalSize > 734003200L)
            {
                throw new SizeLimitException(string.Format(StringTable.Get(-417510631), totalSize / 1024L / 1024L, Limits.MaxVersion / 1024 / 1024));
            }
            // In preview mode, packages are still built and size-checked, but the method returns
            // Failed before the upload phase.
            if (settings.Session.IsPreviewMode())
            {
                MessageBox.Show(StringTable.Get(-417510259));
                return ReportRequest.CreateFull(ExportStatus2.Failed, StringTable.Get(-417510169), steps, fileLogData);
            }
        }
        catch (UploadOrchestrator.ProcessingException ex)
        {
            AppLogger.GetInstance().Log(ex.GetType()?.ToString() + StringTable.Get(-417510205) + ex.Message, null, false, false);
            return ReportRequest.CreateFull(ExportStatus2.Failed, StringTable.Get(-417510189) + ex.Message, steps, fileLogData);
        }
        catch (SizeLimitException ex)
        {
            AppLogger.GetInstance().Log(ex.GetType().ToString() + StringTable.Get(-417510205) + ex.Message, null, true, true);
            return ReportRequest.CreateFull(ExportStatus2.Failed, StringTable.Get(-417510299) + ex.Message, steps, fileLogData);
        }
        catch (KeywordGuard.SessionErrorException ex)
        {
            AppLogger.GetInstance().Log(StringTable.Get(-417510326) + ex.Origin + StringTable.Get(-417500752) + ex.Message, null, true, true);
            AppLogger.GetInstance().Log(ex.StackTrace, null, true, true);
            return ReportRequest.CreateFull(ExportStatus2.Failed, ex.Message, steps, fileLogData);
        }
        catch (ApplicationContextBase.ApiException ex)
        {
            AppLogger.GetInstance().Log(StringTable.Get(-417510326) + ex.Origin + StringTable.Get(-417500752) + ex.Message, null, true, true);
            AppLogger.GetInstance().Log(ex.StackTrace, null, true, true);
            return ReportRequest.CreateFull(ExportStatus2.Failed, StringTable.Get(-417509973), steps, fileLogData);
        }
        catch (Exception ex)
        {
            AppLogger.GetInstance().Log(StringTable.Get(-417509911) + ex.Message, null, true, true);
            AppLogger.GetInstance().Log(ex.StackTrace, null, true, true);
            return ReportRequest.CreateFull(ExportStatus2.Failed, StringTable.Get(-417509904), steps, fileLogData);
        }

        // Nothing is uploaded unless the first phase finishes without returning. Exceptions in
        // this phase turn into an Error status instead of the first phase's Failed messages.
        try
        {
            AppLogger.GetInstance().Log(StringTable.Get(-417510130), null, false, true);
            steps.Add(BuildStep.UPLOADING);
            List<FragmentInfo> fragments = new List<FragmentInfo>();
            int totalBytes = 0;

            foreach (ExportOptions package in packages)
            {
                // The archive is read fully into memory and then the temp file is removed. A
                // failed delete is ignored, so a leftover file never aborts the upload.
                byte[] fileData = System.IO.File.ReadAllBytes(package.tempArchivePath);
                AppLogger.GetInstance().Log(StringTable.Get(-417510036) + (fileData.Length / 1024).ToString() + StringTable.Get(-417510024), null, false, true);
                try
                {
                    System.IO.File.Delete(package.tempArchivePath);
                }
                catch (Exception)
                {
                }
                // This is an int sum of byte counts. It is only used for logging, and packages
                // over the size check above never reach this point.
                totalBytes += fileData.Length;

                // A package may carry at most one external entry. The main package adds exactly
                // one MainFileEntry, with IsExternal set.
                if (package.entries.Count(e => e.IsExternal) > 1)
                {
                    throw new Exception(StringTable.Get(-417510030) + package.projectId);
                }

                // Only the main package carries the bounding volume, polygon counts and IsMainFile
                // flag.
                FragmentInfo fragment = new FragmentInfo()
                {
                    BoundingVolume = package == mainPackage ? boundingVolume : null,
                    FileData = fileData,
                    FileID = package.projectId,
                    GeometrySelection = package.sourceName,
                    Drawing = package.drawingInfo
                };
                fragments.Add(fragment);

                if (package == mainPackage)
                {
                    fragment.PolygonCount = polygonCount;
                    fragment.GrossPolygonCount = grossPolygonCount;
                    fragment.RoomCount = roomCount;
                    fragment.IsMainFile = true;
                }
            }

            ExportConfig config = settings.Session.GetConfig();
            ArchiveWriter archive = new ArchiveWriter(config.GetArchiveUrl(), 20);
            string errorMessage = string.Empty;
            ExportStatus2 status = ExportStatus2.Success;
            string accessToken = settings.AccessToken;
            config = settings.Session.GetConfig();
            KeywordGuard uploadClient = new TimedFileRequest(accessToken, config.GetServiceUrl(), 20);
            AppLogger.GetInstance().Log(StringTable.Get(-417509723) + (totalBytes / 1024).ToString() + StringTable.Get(-417510024), null, false, true);
            try
            {
                uploadClient.PingService();
                // The number of payload ids requested must equal the number of packages the loop
                // below consumes ids for. If they differ, payloadIds[payloadIndex] can run past
                // the end of the list.
                int packageCount = packages.Count(DelegateCache.Instance.HasEntries);
                List<string> payloadIds = uploadClient.GetViewNames(packageCount, settings.SiteId);
                int payloadIndex = 0;
                // Fragments and packages are built in the same order, so index i pairs
                // fragments[i] with packages[i]. payloadIndex advances only for packages that
                // match, which keeps it in step with the count requested from GetViewNames.
                for (int i = 0; i < fragments.Count; i++)
                {
                    FragmentItem item = new FragmentItem();
                    FragmentInfo fragment = fragments[i];
                    item.Package = packages[i];
                    if (item.Package.entries.Any(item.MatchesPackage))
                    {
                        string archivePath = Path.Combine(item.Package.GetWorkingFolder(), item.Package.archiveFileName);
                        string payloadId = payloadIds[payloadIndex];
                        byte[] archiveData = System.IO.File.ReadAllBytes(archivePath);
                        string hash = HashCalculator.ComputeHash(archiveData);
                        archive.AddFile(archiveData, Path.GetFileName(archivePath), payloadId, hash);
                        fragment.PayloadGuid = payloadId;
                        payloadIndex++;
                    }
                }

                // Fragments and level info go up together with the ids to delete, in one call,
                // after the archive files are added.
                uploadClient.UploadFragments(levelInfo.ToList(), fragments.ToList(), itemsToDelete.Select(f => f.FileId).ToList(), settings.ProjectId, settings.ModelId, settings.ModelOnly, settings.ExportTag, documentName, settings.ProjectNumber, settings.ExportRootName);
            }
            catch (HttpClientBase.PayloadException ex)
            {
                errorMessage = StringTable.Get(-417509711);
                status = ExportStatus2.Failed;
                AppLogger.GetInstance().Log(errorMessage + StringTable.Get(-417500752) + ex.Message, null, true, true);
            }
            catch (KeywordGuard.SessionRejectedException ex)
            {
                errorMessage = StringTable.Get(-417509658);
                status = ExportStatus2.Unauthorized;
                AppLogger.GetInstance().Log(errorMessage + StringTable.Get(-417500752) + ex.Message, null, true, true);
            }
            catch (KeywordGuard.SessionFailedException ex)
            {
                errorMessage = StringTable.Get(-417509711);
                status = ExportStatus2.Failed;
                AppLogger.GetInstance().Log(errorMessage + StringTable.Get(-417500752) + ex.Message, null, true, true);
            }
            catch (KeywordGuard.SessionErrorException ex)
            {
                errorMessage = StringTable.Get(-417509853) + ex.Message;
                status = ExportStatus2.Failed;
                AppLogger.GetInstance().Log(errorMessage + StringTable.Get(-417500752) + ex.Message, null, true, true);
            }
            catch (ApplicationContextBase.ComplexityLimitException ex)
            {
                errorMessage = StringTable.Get(-417503227);
                status = ExportStatus2.Error;
                AppLogger.GetInstance().Log(errorMessage + StringTable.Get(-417500752) + ex.Message, null, true, true);
            }
            catch (ApplicationContextBase.ServiceFaultException ex)
            {
                errorMessage = StringTable.Get(-417509885);
                status = ExportStatus2.Error;
                AppLogger.GetInstance().Log(errorMessage + StringTable.Get(-417500752) + ex.Message, null, true, true);
            }
            catch (ApplicationContextBase.ApiException ex)
            {
                errorMessage = StringTable.Get(-417509763);
                status = ExportStatus2.Failed;
                AppLogger.GetInstance().Log(errorMessage + StringTable.Get(-417500752) + ex.Message, null, true, true);
            }
            catch (Exception ex)
            {
                errorMessage = StringTable.Get(-417509885);
                status = ExportStatus2.Error;
                AppLogger.GetInstance().Log(errorMessage + StringTable.Get(-417500752) + ex.ToString(), null, true, true);
            }

            AppLogger.GetInstance().Log(StringTable.Get(-417509472), null, false, true);
            // Any mapped upload exception ends with its status and message. COMPLETE is added only
            // on success.
            if (status != ExportStatus2.Success)
            {
                return ReportRequest.CreateFull(status, errorMessage, steps, fileLogData);
            }
            steps.Add(BuildStep.COMPLETE);
            return ReportRequest.Create(fileLogData, steps);
        }
        catch (Exception ex)
        {
            AppLogger.GetInstance().Log(ex.GetType().ToString() + StringTable.Get(-417510205) + ex.Message, null, true, true);
            AppLogger.GetInstance().Log(ex.StackTrace, null, true, true);
            return ReportRequest.CreateFull(ExportStatus2.Error, StringTable.Get(-417509500), steps, fileLogData);
        }
        finally
        {
            // Packages are disposed here whether upload succeeded, failed or threw. Early returns
            // from the first try skip this block, so packages built before such a return are not
            // disposed here.
            foreach (ExportOptions package in packages)
            {
                package.Dispose();
            }
        }
    }
}
