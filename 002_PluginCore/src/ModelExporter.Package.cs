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

/// <summary>
/// The core step of the box export, which ExecuteExport runs with the settings the wizard returns:
/// it builds the packages of the model (its rooms, 3-D view, grids and levels) and of each new or
/// changed view and sheet, checks them against the site's limits and uploads them. In the settings,
/// ModelPath is the access token, ElementTotal the project (building) id, FamilyCount the model id,
/// DisplayName the project number and Comment the model's name; TargetId is the 3-D view, Changes
/// and PendingChanges are the views and sheets (FirstReference and SecondReference their formats);
/// ShouldUpload and ShouldExport ask for the model and its rooms, IsEnabled for the model alone (no
/// rooms, no drawings); Owner and Region are the room phase and design option; IsInitialized
/// compares the drawings with the server's selections.
/// </summary>
public sealed partial class ModelExporter
{
    public static string CalbedexBIMAdminVersion = "21.5.0.0";

    /// <summary>
    /// Runs the whole export in two phases. The first builds local packages and can stop early with
    /// Failed or Cancelled. The second uploads them. Every return goes through ElementRequest, so a
    /// caller gets a status rather than an exception. siteRestriction is always assigned, even on
    /// early failure paths.
    /// </summary>
    private static ElementRequest BuildExportPackage(BoxUpload.UploadSession settings, List<XElement> exportStructureAbove, Vector3D projectOrigin, double rotation, Vector3D basePoint, string mainFileId, bool showUI, out SiteRestrictions siteRestriction, bool remakeModelIfOpen)
    {
        AppPaths.CleanupStaleSessions();
        ErrorLogger.GetInstance().Log(StringTable.Get(-417512334), null, false, true);
        Document doc = settings.GetDocument();
        if (remakeModelIfOpen)
        {
            doc.Regenerate();
        }
        // The project number's UTF-8 bytes are passed to every exporter as settingsData.
        byte[] settingsData = Encoding.UTF8.GetBytes(settings.DisplayName);
        string documentName = GetDocumentFileName(doc);
        ErrorLogger.GetInstance().Log(StringTable.Get(-417504120) + AuthenticationHelper.GetLoginPrefix(settings.ModelPath) + StringTable.Get(-417504097) + settings.ElementTotal.ToString() + StringTable.Get(-417504024) + settings.FamilyCount.ToString() + StringTable.Get(-417504008) + documentName + StringTable.Get(-417504055) + doc.Application.VersionName + StringTable.Get(-417505237) + doc.Application.VersionBuild + StringTable.Get(-417505237) + string.Format(StringTable.Get(-417512360), CalbedexBIMAdminVersion), null, false, true);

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
        IEnumerable<BoxUpload.UploadSession.ChangeRecord> itemsToDelete = settings.Changes.Concat(settings.PendingChanges).Where(DelegateCache.Instance.IsMarkedForDelete);
        Dictionary<string, string> drawingLogMessages = new Dictionary<string, string>();
        Dictionary<string, string> updatedInternalViews = new Dictionary<string, string>();
        Dictionary<string, string> geometrySelections = new Dictionary<string, string>();

        PackageFolder mainPackage = null;
        List<PackageFolder> packages = new List<PackageFolder>();
        bool hasModelFiles = false;
        ExceptionThrowingComparer client;
        try
        {
            client = settings.BuildContext();
            siteRestriction = client.GetSiteRestrictions(settings.ElementTotal, settings.FamilyCount);
            if (siteRestriction == null)
            {
                ErrorLogger.GetInstance().Log(StringTable.Get(-417512004), null, false, false);
                return ElementRequest.CreateWithKind(ExportOutcome.Failed, StringTable.Get(-417511956), steps, fileLogData);
            }

            string message;
            // A true result means the version check failed; the message becomes the failure text.
            if (verifyRegularExportVersion(settings, siteRestriction, out message))
            {
                steps.Add(BuildStep.EXPORTVIEWS);
                return ElementRequest.CreateWithKind(ExportOutcome.Failed, message, steps, fileLogData);
            }

            if (settings.CadOptions != null)
            {
                if (settings.CadOptions.UploadAllHiddden)
                {
                    ErrorLogger.GetInstance().Log(StringTable.Get(-417511944), null, false, true);
                    // Replaces ModelFiles before validation, so ValidateUpload sees the rebuilt
                    // list.
                    settings.Files = SubmitModelUpload(settings);
                }

                ErrorLogger.GetInstance().Log(StringTable.Get(-417511982), null, false, true);
                List<string> validationProblems = ValidateSubmission(settings, itemsToDelete.Select(f => f.ExternalId).ToList());
                if (validationProblems != null && validationProblems.Any())
                {
                    // In preview mode, a single specific validation problem is tolerated and the
                    // export continues. Any other problem, or more than one, stops the export.
                    // With UI the result is Cancelled after a message box; without UI it is
                    // Failed.
                    if (!settings.AuthContext.NeedsConversion() || validationProblems.Count > 1 || !validationProblems.Contains(StringTable.Get(-417497295)))
                    {
                        if (showUI)
                        {
                            MessageBox.Show(StringTable.Get(-417512137) + string.Join(StringTable.Get(-417501159), validationProblems), StringTable.Get(-417512486));
                            return ElementRequest.CreateWithKind(ExportOutcome.Cancelled, string.Join(StringTable.Get(-417501159), validationProblems), steps, fileLogData);
                        }
                        return ElementRequest.CreateWithKind(ExportOutcome.Failed, string.Join(StringTable.Get(-417501159), validationProblems), steps, fileLogData);
                    }
                }

                hasModelFiles = settings.Files.Any();
                // The external id is looked up only when it isn't set yet. A non-null Item2 is an
                // error message that stops the export.
                if (hasModelFiles && settings.CadOptions.ShowUploadLogTextBox && !settings.SourceId.HasValue)
                {
                    Tuple<int?, string> lookup = LookupIdByName(settings, settings.Note);
                    if (lookup.Item2 != null)
                    {
                        if (showUI)
                        {
                            MessageBox.Show(lookup.Item2, StringTable.Get(-417512486));
                            return ElementRequest.CreateWithKind(ExportOutcome.Cancelled, lookup.Item2, steps, fileLogData);
                        }
                        return ElementRequest.CreateWithKind(ExportOutcome.Failed, lookup.Item2, steps, fileLogData);
                    }
                    settings.SourceId = lookup.Item1;
                }
            }

            ErrorLogger.GetInstance().Log(StringTable.Get(-417512090), null, false, true);
            if (settings.ShouldUpload)
            {
                mainPackage = new PackageFolder();
                string roomLog;
                // Rooms go into the main package only when the export is not model-only. They set
                // roomArea, roomCount and grossPolygonCount.
                if (!settings.IsEnabled && settings.ShouldExport)
                {
                    mainPackage.IncludeAll = true;
                    steps.Add(BuildStep.EXPORTROOMS);
                    ErrorLogger.GetInstance().Log(StringTable.Get(-417512122), null, false, true);
                    mainPackage.Items.Add(RunExport(doc, settingsData, mainPackage.GetPath(), settings.Owner, settings.GetLevelNames(), settings.Region, out roomArea, out roomLog, out roomCount, out grossPolygonCount, ConversionExtensions.ToXYZ(basePoint)));
                    fileLogData += roomLog;
                }

                View3D view3D = settings.TargetId.HasValue ? settings.GetDocument().GetElement(new ElementId(settings.TargetId.Value)) as View3D : null;
                if (view3D != null)
                {
                    mainPackage.IncludeAll = true;
                    ElementIndexMap elementIds = new ElementIndexMap();
                    steps.Add(BuildStep.EXPORT3D);
                    ErrorLogger.GetInstance().Log(StringTable.Get(-417511764) + view3D.Name + StringTable.Get(-417500218), null, false, true);
                    string mainFileName = StringTable.Get(-417511759);
                    CylinderPairIndex faceCache = new CylinderPairIndex(ConversionExtensions.ToXYZ(basePoint));
                    GeometryExporter exporter = new GeometryExporter();
                    exporter.IndexSource = elementIds;
                    double exportedArea = 0d;
                    List<XYZ> exportedPoints = new List<XYZ>();
                    polygonCount = exporter.ExportDocument(doc, Path.Combine(mainPackage.GetPath(), mainFileName), false, remakeModelIfOpen, view3D, out exportedArea, exportedPoints, 1f, ConversionExtensions.ToXYZ(basePoint), faceCache);
                    if (faceCache.FailureCount > 0)
                    {
                        ErrorLogger.GetInstance().Log(StringTable.Get(-417511807) + faceCache.FailureCount.ToString() + StringTable.Get(-417511782), null, false, true);
                    }

                    ErrorLogger.GetInstance().Log(StringTable.Get(-417511732), null, false, true);
                    string sheetRotation;
                    // Computes the rotation stored on the main file and the bounding volume. That
                    // volume is used for the overlap check and is sent with the main fragment.
                    ComputeRotatedBounds(exportedPoints, -basePoint, 0.5, projectOrigin, rotation, out sheetRotation, out boundingVolume);

                    // Converts a bounding-volume XML element into a footprint. The extent is grown
                    // by padding on each side, so 2 * padding per axis. Corners are halved before
                    // rotation, so they lie at plus or minus half the padded extent around the
                    // center. It throws if the root element name doesn't match.
                    Func<string, double, Bounds3D> toFootprint = (volumeXml, padding) =>
                    {
                        XElement volume = XElement.Parse(volumeXml);
                        if (volume.Name.LocalName.ToLower() != StringTable.Get(-417506250))
                        {
                            throw new Exception(StringTable.Get(-417506304) + volumeXml);
                        }
                        Vector3D center = Vector3D.Parse(volume.Attribute(StringTable.Get(-417506204)).Value);
                        Vector3D extent = Vector3D.Parse(volume.Attribute(StringTable.Get(-417506181)).Value) + new Vector3D(padding * 2d, padding * 2d, padding * 2d);
                        AngleMath transform = AngleMath.RotateAboutY(double.Parse(volume.Attribute(StringTable.Get(-417506228)).Value, CultureInfo.InvariantCulture));
                        Vector3D[] corners = new Vector3D[]
                        {
                            new Vector3D(-extent.X, -extent.Y, -extent.Z),
                            new Vector3D(-extent.X, extent.Y, extent.Z),
                            new Vector3D(extent.X, 0d, -extent.Z),
                            new Vector3D(extent.X, 0d, extent.Z)
                        };
                        Bounds3D footprint = new Bounds3D();
                        foreach (Vector3D corner in corners)
                        {
                            footprint.Expand(center + transform.Transform(corner * 0.5));
                        }
                        return footprint;
                    };

                    // The own model gets 20 units of padding while other models get 0. This makes
                    // overlap detection more generous for the model being exported.
                    Bounds3D mainFootprint = toFootprint(boundingVolume, 20d);
                    if (showUI)
                    {
                        ErrorLogger.GetInstance().Log(StringTable.Get(-417511723), null, false, true);
                        int overlapping = 0;
                        int separate = 0;
                        foreach (ViewBuildingModel model in client.GetBuildingModels(settings.ElementTotal))
                        {
                            if (settings.FamilyCount != model.ID && !string.IsNullOrEmpty(model.MainUpload?.BoundingVolume))
                            {
                                // Another model's volume that can't be parsed is skipped. It
                                // counts as neither overlapping nor separate.
                                try
                                {
                                    Bounds3D otherFootprint = toFootprint(model.MainUpload.BoundingVolume, 0d);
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
                            return ElementRequest.CreateWithKind(ExportOutcome.Cancelled, StringTable.Get(-417511449), null, null);
                        }
                    }

                    steps.Add(BuildStep.VALIDATION_COMPLEXITY);
                    ErrorLogger.GetInstance().Log(StringTable.Get(-417511438), null, false, true);
                    // This is a hard cap of 120,000,000 polygons, checked before the licence
                    // limit.
                    if (polygonCount > 120000000)
                    {
                        return ElementRequest.CreateWithKind(ExportOutcome.Failed, TextFormatter.FormatNumber(polygonCount), steps, fileLogData);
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
                        return ElementRequest.CreateWithKind(ExportOutcome.Failed, limitMessage, steps, fileLogData);
                    }

                    steps.Add(BuildStep.PROPERTIES);
                    ErrorLogger.GetInstance().Log(StringTable.Get(-417511405), null, false, true);
                    FileNode layoutFile = SaveViewExport(doc, settingsData, mainPackage.GetPath(), elementIds, view3D, faceCache);
                    mainPackage.Items.Add(layoutFile);
                    // A failure in the grid and level package is only logged; the export goes on
                    // without it.
                    try
                    {
                        ErrorLogger.GetInstance().Log(StringTable.Get(-417511308), null, false, true);
                        LabelledPlan gridPackage = BuildGridLevelFile(doc, mainPackage.GetPath(), settingsData, basePoint);
                        if (gridPackage != null)
                        {
                            mainPackage.Items.Add(gridPackage);
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLogger.GetInstance().Log(ex.Message, null, true, true);
                    }

                    int curveFailures;
                    FileNode curveFile = ExportUtilities.ExportInstanceCurves(doc, mainPackage.GetPath(), elementIds, view3D, basePoint, out curveFailures);
                    if (curveFailures > 0)
                    {
                        ErrorLogger.GetInstance().Log(StringTable.Get(-417511807) + curveFailures.ToString() + StringTable.Get(-417511358), null, false, true);
                    }
                    if (curveFile != null)
                    {
                        mainPackage.Items.Add(curveFile);
                    }

                    int elementCount = elementIds.CountEntries();
                    // 16777216 is 2^24. Reaching it only shows a dialog; the export isn't stopped.
                    if (elementCount >= 16777216)
                    {
                        Autodesk.Revit.UI.TaskDialog.Show(StringTable.Get(-417511032), StringTable.Get(-417511015));
                    }

                    DimensionedItem mainFile = new DimensionedItem(mainFileName, elementCount, polygonCount, exportedArea, sheetRotation);
                    mainFile.IsLinked = true;
                    // An already active entry at this point is treated as a conflict with the main
                    // file and aborts the export through the general handler.
                    if (mainPackage.Items.Any(DelegateCache.Instance.IsFileItem))
                    {
                        throw new Exception(StringTable.Get(-417511162) + mainPackage.OutputSuffix + StringTable.Get(-417511060) + mainPackage.Items.First(DelegateCache.Instance.IsFileItem).Path + StringTable.Get(-417511102) + mainFile.Path);
                    }
                    mainPackage.Items.Add(mainFile);
                    mainPackage.ArchiveFileName = mainFile.Path;

                    XElement viewElement = new XElement(StringTable.Get(-417510743));
                    viewElement.SetAttributeValue(StringTable.Get(-417510743), view3D.Name);
                    viewElement.SetAttributeValue(StringTable.Get(-417510750), view3D.DetailLevel);
                    mainPackage.ExtraElements.Add(viewElement);
                }
                else
                {
                    // Without a 3D view, no polygons are reported, even if rooms were exported.
                    polygonCount = 0;
                    ErrorLogger.GetInstance().Log(StringTable.Get(-417510772), null, false, true);
                }

                // Exactly one model file may be flagged ModelFile, because Single throws
                // otherwise. If there is none, a new upload record is created only once per
                // settings object. With neither option, the export fails.
                if (hasModelFiles && settings.Files.Exists(f => f.ModelFile))
                {
                    PririLorFile modelFile = settings.Files.Single(f => f.ModelFile);
                    ConstantNameDescriptor metadata = SaveCadUploadXml(mainPackage.GetPath(), modelFile, null, settings.SourceId, settings.ProjectId);
                    mainPackage.Items.Add(metadata);
                }
                else if (settings.IsPublic && !settings.IsArchived)
                {
                    ConstantNameDescriptor metadata = SaveFmMetadataXml(mainPackage.GetPath(), settings);
                    mainPackage.Items.Add(metadata);
                    settings.IsArchived = true;
                }
                else
                {
                    return ElementRequest.CreateWithKind(ExportOutcome.Failed, StringTable.Get(-417510767), steps, fileLogData);
                }

                // mainFileId is set only after all entries are added. The exception message above
                // reads OutputSuffix before this assignment.
                mainPackage.OutputSuffix = mainFileId;
                mainPackage.SourceName = view3D != null ? view3D.UniqueId : string.Empty;
                packages.Add(mainPackage);
            }

            Dictionary<string, string> serverSelections = new Dictionary<string, string>();
            // These are the server's current selections per drawing. Add throws on a duplicate
            // DrawingExternalID, which lands in the generic catch.
            if (settings.IsInitialized)
            {
                DrawingExportSettings drawingSettings = settings.BuildContext().GetDrawingExportSettings(settings.ElementTotal, settings.FamilyCount);
                foreach (ViewFragment fragment in drawingSettings.Sheets.Concat(drawingSettings.Views))
                {
                    string selection = ExtractXmlAttribute(fragment.GeometrySelection);
                    if (selection != null)
                    {
                        serverSelections.Add(fragment.DrawingExternalID, selection);
                    }
                }
            }

            if (!settings.IsEnabled && (settings.Changes.Count > 0 || settings.PendingChanges.Count > 0))
            {
                if (settings.Changes.Count > 0)
                {
                    steps.Add(BuildStep.EXPORTVIEWS);
                }
                if (settings.PendingChanges.Count > 0)
                {
                    steps.Add(BuildStep.EXPORTSHEETS);
                }
                ErrorLogger.GetInstance().Log(StringTable.Get(-417510855) + (settings.SecondReference != null ? settings.SecondReference.ToString() : string.Empty) + StringTable.Get(-417510912) + (settings.FirstReference != null ? settings.FirstReference.ToString() : string.Empty) + StringTable.Get(-417500218), null, false, true);

                foreach (BoxUpload.UploadSession.ChangeRecord item in settings.Changes.Concat(settings.PendingChanges))
                {
                    FileMatchFilter filter = new FileMatchFilter();
                    filter.Target = item;
                    // Items marked for delete produce no package. They are sent separately as ids
                    // in UploadFragments.
                    if (item.Kind == BoxUpload.UploadSession.ChangeRecord.ChangeKind.Delete)
                    {
                        continue;
                    }

                    BoxUpload.UploadSession.FileReference format = doc.GetElement(new ElementId(item.ElementId)) is ViewSheet ? settings.SecondReference : settings.FirstReference;
                    PackageFolder package = new PackageFolder();
                    string geometrySelection = string.Empty;
                    // Every item needs either a matching model file or permission to create an
                    // upload; otherwise the whole export fails.
                    if (!(hasModelFiles && settings.Files.Exists(filter.MatchesFile)) && !settings.IsPublic)
                    {
                        return ElementRequest.CreateWithKind(ExportOutcome.Failed, StringTable.Get(-417510767), steps, fileLogData);
                    }

                    ExportDrawing(item, package, settings, format, settingsData, projectOrigin, rotation, drawingInfo, levelInfo, levelMap, ref drawingLogMessages, ref geometrySelection, serverSelections, ref updatedInternalViews);
                    // A drawing is packaged only if it produced no log message and its geometry
                    // selection is new or changed. Unchanged drawings are left out of the upload.
                    if (!drawingLogMessages.ContainsKey(item.Path)
                        && (!serverSelections.ContainsKey(item.ExternalId) || serverSelections[item.ExternalId] != geometrySelection))
                    {
                        package.OutputSuffix = item.Path;
                        package.SourceName = null;
                        if (item.ParentId.HasValue && item.ParentId.Value > 0)
                        {
                            package.SourceName = doc.GetElement(new ElementId(item.ParentId.Value)).UniqueId;
                        }
                        // Add throws if two items share a FileId.
                        geometrySelections.Add(package.OutputSuffix, geometrySelection);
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
                    return ElementRequest.CreateWithKind(ExportOutcome.Cancelled, StringTable.Get(-417510443), null, null);
                }
            }

            // Level info is replaced only when the licence allows levels. Otherwise the list stays
            // as filled by ExportSheetDrawing.
            if (siteRestriction.LevelsAllowed)
            {
                ApplyLevelUpdates(settings, drawingInfo, levelMap, out levelInfo);
            }

            steps.Add(BuildStep.PACKAGING);
            foreach (PackageFolder package in packages)
            {
                package.ProjectName = documentName;
                package.ExtraElements.AddRange(exportStructureAbove);
                package.ProjectNumber = settings.DisplayName;
                package.Origin = projectOrigin;
                package.Angle = rotation;
                package.BasePoint = basePoint;
                package.LevelInfos = levelInfo;
                // Each package gets a selection suffix. The main package has no entry in
                // geometrySelections, so its suffix comes from null.
                if (geometrySelections.ContainsKey(package.OutputSuffix))
                {
                    package.SourceName += settings.ToXml(geometrySelections[package.OutputSuffix]);
                }
                else
                {
                    package.SourceName += settings.ToXml(null);
                }
                package.Export(doc.Application.VersionName + StringTable.Get(-417505237) + doc.Application.VersionBuild);
            }

            ErrorLogger.GetInstance().Log(StringTable.Get(-417510599), null, false, true);
            long totalSize = packages.Sum(p => DelegateCache.Instance.GetFileSize(p));
            // 734003200 bytes is 700 MiB (700 * 1024 * 1024). The message shows sizes in MiB using
            // integer division. SizeLimitExceededException is caught below and reported as Failed.
            if (totalSize > 734003200L)
            {
                throw new Constants.SizeLimitExceededException(string.Format(StringTable.Get(-417510631), totalSize / 1024L / 1024L, Constants.BuildNumber / 1024 / 1024));
            }
            // In preview mode, packages are still built and size-checked, but the method returns
            // Failed before the upload phase.
            if (settings.AuthContext.NeedsConversion())
            {
                MessageBox.Show(StringTable.Get(-417510259));
                return ElementRequest.CreateWithKind(ExportOutcome.Failed, StringTable.Get(-417510169), steps, fileLogData);
            }
        }
        catch (UploadExporter.ExportFailedException ex)
        {
            ErrorLogger.GetInstance().Log(ex.GetType()?.ToString() + StringTable.Get(-417510205) + ex.Message, null, false, false);
            return ElementRequest.CreateWithKind(ExportOutcome.Failed, StringTable.Get(-417510189) + ex.Message, steps, fileLogData);
        }
        catch (Constants.SizeLimitExceededException ex)
        {
            ErrorLogger.GetInstance().Log(ex.GetType().ToString() + StringTable.Get(-417510205) + ex.Message, null, true, true);
            return ElementRequest.CreateWithKind(ExportOutcome.Failed, StringTable.Get(-417510299) + ex.Message, steps, fileLogData);
        }
        catch (ThirdMatchException ex)
        {
            ErrorLogger.GetInstance().Log(StringTable.Get(-417510326) + ex.GetType() + StringTable.Get(-417500752) + ex.Message, null, true, true);
            ErrorLogger.GetInstance().Log(ex.StackTrace, null, true, true);
            return ElementRequest.CreateWithKind(ExportOutcome.Failed, ex.Message, steps, fileLogData);
        }
        catch (ApiClient.ApiExceptionBase ex)
        {
            ErrorLogger.GetInstance().Log(StringTable.Get(-417510326) + ex.RequestUrl + StringTable.Get(-417500752) + ex.Message, null, true, true);
            ErrorLogger.GetInstance().Log(ex.StackTrace, null, true, true);
            return ElementRequest.CreateWithKind(ExportOutcome.Failed, StringTable.Get(-417509973), steps, fileLogData);
        }
        catch (Exception ex)
        {
            ErrorLogger.GetInstance().Log(StringTable.Get(-417509911) + ex.Message, null, true, true);
            ErrorLogger.GetInstance().Log(ex.StackTrace, null, true, true);
            return ElementRequest.CreateWithKind(ExportOutcome.Failed, StringTable.Get(-417509904), steps, fileLogData);
        }

        // Nothing is uploaded unless the first phase finishes without returning. Exceptions in
        // this phase turn into an Error status instead of the first phase's Failed messages.
        try
        {
            ErrorLogger.GetInstance().Log(StringTable.Get(-417510130), null, false, true);
            steps.Add(BuildStep.UPLOADING);
            List<FragmentInfo> fragments = new List<FragmentInfo>();
            int totalBytes = 0;

            foreach (PackageFolder package in packages)
            {
                // The archive is read fully into memory and then the temp file is removed. A
                // failed delete is ignored, so a leftover file never aborts the upload.
                byte[] fileData = System.IO.File.ReadAllBytes(package.ArchivePath);
                ErrorLogger.GetInstance().Log(StringTable.Get(-417510036) + (fileData.Length / 1024).ToString() + StringTable.Get(-417510024), null, false, true);
                try
                {
                    System.IO.File.Delete(package.ArchivePath);
                }
                catch (Exception)
                {
                }
                // This is an int sum of byte counts. It is only used for logging, and packages
                // over the size check above never reach this point.
                totalBytes += fileData.Length;

                // A package may carry at most one external entry. The main package adds exactly
                // one MainFileEntry, with IsExternal set.
                if (package.Items.Count(e => e.IsLinked) > 1)
                {
                    throw new Exception(StringTable.Get(-417510030) + package.OutputSuffix);
                }

                // Only the main package carries the bounding volume, polygon counts and IsMainFile
                // flag.
                FragmentInfo fragment = new FragmentInfo()
                {
                    BoundingVolume = package == mainPackage ? boundingVolume : null,
                    FileData = fileData,
                    FileID = package.OutputSuffix,
                    GeometrySelection = package.SourceName,
                    Drawing = package.DrawingInfo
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

            TextPreset config = settings.AuthContext.PrimaryFormat();
            TimedSession archive = new TimedSession(config.GetNote(), 20);
            string errorMessage = string.Empty;
            ExportOutcome status = ExportOutcome.Success;
            string accessToken = settings.ModelPath;
            config = settings.AuthContext.PrimaryFormat();
            ExceptionThrowingComparer uploadClient = new TimedFileRequest(accessToken, config.GetCode(), 20);
            ErrorLogger.GetInstance().Log(StringTable.Get(-417509723) + (totalBytes / 1024).ToString() + StringTable.Get(-417510024), null, false, true);
            try
            {
                uploadClient.Ping();
                // The number of payload ids requested must equal the number of packages the loop
                // below consumes ids for. If they differ, payloadIds[payloadIndex] can run past
                // the end of the list.
                int packageCount = packages.Count(DelegateCache.Instance.HasEntries);
                List<string> payloadIds = uploadClient.GetLevelNames(packageCount, settings.SourceCount);
                int payloadIndex = 0;
                // Fragments and packages are built in the same order, so index i pairs
                // fragments[i] with packages[i]. payloadIndex advances only for packages that
                // match, which keeps it in step with the count requested from GetViewNames.
                for (int i = 0; i < fragments.Count; i++)
                {
                    FragmentItem item = new FragmentItem();
                    FragmentInfo fragment = fragments[i];
                    item.Package = packages[i];
                    if (item.Package.Items.Any(item.MatchesPackage))
                    {
                        string archivePath = Path.Combine(item.Package.GetPath(), item.Package.ArchiveFileName);
                        string payloadId = payloadIds[payloadIndex];
                        byte[] archiveData = System.IO.File.ReadAllBytes(archivePath);
                        string hash = KeyHasher.ComputeKey(archiveData);
                        archive.UploadArchive(archiveData, Path.GetFileName(archivePath), payloadId, hash);
                        fragment.PayloadGuid = payloadId;
                        payloadIndex++;
                    }
                }

                // Fragments and level info go up together with the ids to delete, in one call,
                // after the archive files are added.
                uploadClient.UploadFragments(levelInfo.ToList(), fragments.ToList(), itemsToDelete.Select(f => f.Path).ToList(), settings.ElementTotal, settings.FamilyCount, settings.IsEnabled, settings.Comment, documentName, settings.DisplayName, settings.LookupKey);
            }
            catch (ApiClient.ApiTransportException ex)
            {
                errorMessage = StringTable.Get(-417509711);
                status = ExportOutcome.Failed;
                ErrorLogger.GetInstance().Log(errorMessage + StringTable.Get(-417500752) + ex.Message, null, true, true);
            }
            catch (FirstMatchException ex)
            {
                errorMessage = StringTable.Get(-417509658);
                status = ExportOutcome.Unauthorized;
                ErrorLogger.GetInstance().Log(errorMessage + StringTable.Get(-417500752) + ex.Message, null, true, true);
            }
            catch (SecondMatchException ex)
            {
                errorMessage = StringTable.Get(-417509711);
                status = ExportOutcome.Failed;
                ErrorLogger.GetInstance().Log(errorMessage + StringTable.Get(-417500752) + ex.Message, null, true, true);
            }
            catch (ThirdMatchException ex)
            {
                errorMessage = StringTable.Get(-417509853) + ex.Message;
                status = ExportOutcome.Failed;
                ErrorLogger.GetInstance().Log(errorMessage + StringTable.Get(-417500752) + ex.Message, null, true, true);
            }
            catch (ApiClient.ApiTimeoutException ex)
            {
                errorMessage = StringTable.Get(-417503227);
                status = ExportOutcome.Error;
                ErrorLogger.GetInstance().Log(errorMessage + StringTable.Get(-417500752) + ex.Message, null, true, true);
            }
            catch (ApiClient.ServiceFaultException ex)
            {
                errorMessage = StringTable.Get(-417509885);
                status = ExportOutcome.Error;
                ErrorLogger.GetInstance().Log(errorMessage + StringTable.Get(-417500752) + ex.Message, null, true, true);
            }
            catch (ApiClient.ApiExceptionBase ex)
            {
                errorMessage = StringTable.Get(-417509763);
                status = ExportOutcome.Failed;
                ErrorLogger.GetInstance().Log(errorMessage + StringTable.Get(-417500752) + ex.Message, null, true, true);
            }
            catch (Exception ex)
            {
                errorMessage = StringTable.Get(-417509885);
                status = ExportOutcome.Error;
                ErrorLogger.GetInstance().Log(errorMessage + StringTable.Get(-417500752) + ex.ToString(), null, true, true);
            }

            ErrorLogger.GetInstance().Log(StringTable.Get(-417509472), null, false, true);
            // Any mapped upload exception ends with its status and message. COMPLETE is added only
            // on success.
            if (status != ExportOutcome.Success)
            {
                return ElementRequest.CreateWithKind(status, errorMessage, steps, fileLogData);
            }
            steps.Add(BuildStep.COMPLETE);
            return ElementRequest.Create(fileLogData, steps);
        }
        catch (Exception ex)
        {
            ErrorLogger.GetInstance().Log(ex.GetType().ToString() + StringTable.Get(-417510205) + ex.Message, null, true, true);
            ErrorLogger.GetInstance().Log(ex.StackTrace, null, true, true);
            return ElementRequest.CreateWithKind(ExportOutcome.Error, StringTable.Get(-417509500), steps, fileLogData);
        }
        finally
        {
            // Packages are disposed here whether upload succeeded, failed or threw. Early returns
            // from the first try skip this block, so packages built before such a return are not
            // disposed here.
            foreach (PackageFolder package in packages)
            {
                package.Dispose();
            }
        }
    }
}
