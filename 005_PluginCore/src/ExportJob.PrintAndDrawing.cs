/*
 * Manages a named print setting for export, builds sheet file names from the document path, picks
 * a viewpoint for a drawing, and exports one sheet or view as a drawing. GetPrintManager stores
 * the current print setting in the static PrintSetting field. TryConfigurePrintSettings then
 * switches to PRINT_SETTINGS_NAME, and RestorePrintSetting later deletes that setting and switches
 * back to the stored one. ExportSheetDrawing writes an intermediate export, reads it back and
 * hashes it. It then either skips the drawing as empty or off-sheet, skips it as unchanged, or
 * writes the drawing, extra formats, metadata, grid index, discipline and level data. All results
 * are added to the shared parameters.entries and the caller's lists.
 */
using Autodesk.Revit.DB;
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;

public sealed partial class ExportJob
{
    /// <summary>
    /// Matches Name exactly (ordinal, case-sensitive) and returns the first such PrintSetting, or
    /// null when none exists.
    /// </summary>
    private static PrintSetting FindPrintSettingByName(Document doc, string name)
    {
        return new FilteredElementCollector(doc).OfClass(typeof(PrintSetting)).Cast<PrintSetting>().FirstOrDefault(x => x.Name == name);
    }

    /// <summary>
    /// Runs as one transaction. When no print manager is available it rolls back and returns false.
    /// Otherwise it ensures the named setting exists, makes it current and forces five print
    /// parameters. Exceptions other than the one caught around Save leave the method, and the using
    /// block disposes the transaction.
    /// </summary>
    public static bool TryConfigurePrintSettings(Document doc)
    {
        bool ret;
        using (Transaction t = new Transaction(doc, "Create new usable print settings"))
        {
            t.Start();

            var pm = GetPrintManager(doc);
            if (pm == null)
            {
                t.RollBack();
                return false;
            }

            var ps = FindPrintSettingByName(doc, PRINT_SETTINGS_NAME);
            if (ps == null)
            {
                // A missing setting is built from the in-session setting with high raster quality
                // and saved under the fixed name. It is then looked up again by name to get the
                // stored element.
                pm.PrintSetup.CurrentPrintSetting = pm.PrintSetup.InSession;
                pm.PrintSetup.CurrentPrintSetting.PrintParameters.RasterQuality = RasterQualityType.High;
                pm.PrintSetup.SaveAs(PRINT_SETTINGS_NAME);
                ps = FindPrintSettingByName(doc, PRINT_SETTINGS_NAME);
            }

            pm.PrintSetup.CurrentPrintSetting = ps;
            // Apply pushes the chosen setting onto the print manager before its parameters are
            // inspected.
            pm.Apply();

            // Writes and saves only when at least one of the five values differs, so a setting
            // that is already correct is not saved again.
            if (ps.PrintParameters.PaperPlacement != PaperPlacementType.Margins ||
                ps.PrintParameters.ZoomType != ZoomType.FitToPage ||
                ps.PrintParameters.MarginType != MarginType.NoMargin ||
                ps.PrintParameters.HiddenLineViews != HiddenLineViewsType.VectorProcessing ||
                ps.PrintParameters.ColorDepth != ColorDepthType.Color)
            {
                ps.PrintParameters.PaperPlacement = PaperPlacementType.Margins;
                ps.PrintParameters.ZoomType = ZoomType.FitToPage;
                ps.PrintParameters.MarginType = MarginType.NoMargin;
                ps.PrintParameters.HiddenLineViews = HiddenLineViewsType.VectorProcessing;
                ps.PrintParameters.ColorDepth = ColorDepthType.Color;
                try
                {
                    // An InvalidOperationException from Save is swallowed. The transaction still
                    // commits and the method still returns true.
                    pm.PrintSetup.Save();
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                }
            }

            t.Commit();

            ret = true;
        }

        return ret;
    }

    /// <summary>
    /// Besides returning the print manager, records its current setting in the static PrintSetting
    /// field. Any exception is logged and null is returned, which makes TryConfigurePrintSettings
    /// roll back.
    /// </summary>
    private static PrintManager GetPrintManager(Document doc)
    {
        try
        {
            var pm = doc.PrintManager;
            if (pm == null)
                return null;
            // Captured before TryConfigurePrintSettings makes the export setting current, so
            // RestorePrintSetting has the earlier setting to switch back to.
            PrintSetting = pm.PrintSetup.CurrentPrintSetting;
            return pm;
        }
        catch (Exception e)
        {
            AppLogger.GetInstance().Log(Properties.Resources.COULD_NOT_GET_PRINT_MGR, e, false, false);
            return null;
        }
    }

    /// <summary>
    /// Takes the file name without folder or extension. It removes the central-file suffix followed
    /// by the current user name, then the detached suffix, each only when the name ends with it.
    /// Replace removes every occurrence of that text, not just the trailing one.
    /// </summary>
    public static String GetSheetBaseName(Document doc)
    {
        string filePath = Path.GetFileNameWithoutExtension(doc.PathName);
        if (filePath.EndsWith(Properties.Resources.CENTRAL_FILE_POST_FIX + doc.Application.Username))
            filePath = filePath.Replace(Properties.Resources.CENTRAL_FILE_POST_FIX + doc.Application.Username, string.Empty);
        if (filePath.EndsWith(Properties.Resources.DETACHED_CENTRAL_POST_FIX))
            filePath = filePath.Replace(Properties.Resources.DETACHED_CENTRAL_POST_FIX, string.Empty);
        return filePath;
    }

    /// <summary>
    /// Applies the same suffix stripping as GetSheetBaseName but keeps the original extension. For
    /// example, a path ending in Tower plus the central suffix and user name plus .rvt gives
    /// Tower.rvt.
    /// </summary>
    public static string GetSheetFileName(Document doc)
    {
        string filePath = doc.PathName;
        string fileRelDoc = Path.GetFileNameWithoutExtension(filePath);
        if (fileRelDoc.EndsWith(Properties.Resources.CENTRAL_FILE_POST_FIX + doc.Application.Username))
            fileRelDoc = fileRelDoc.Replace(Properties.Resources.CENTRAL_FILE_POST_FIX + doc.Application.Username, string.Empty);
        if (fileRelDoc.EndsWith(Properties.Resources.DETACHED_CENTRAL_POST_FIX))
            fileRelDoc = fileRelDoc.Replace(Properties.Resources.DETACHED_CENTRAL_POST_FIX, string.Empty);
        return fileRelDoc + Path.GetExtension(filePath);
    }

    /// <summary>
    /// Deletes the named export setting inside a transaction and reselects the setting captured by
    /// GetPrintManager. Every exception is swallowed, and the transaction is disposed in finally
    /// whether or not it committed. When the named setting does not exist, the transaction commits
    /// with no changes.
    /// </summary>
    public static void RestorePrintSetting(Document doc)
    {
        Transaction t = null;
        try
        {
            t = new Transaction(doc, "Remove exported printsetting");
            t.Start();
            PrintSetting ps = FindPrintSettingByName(doc, PRINT_SETTINGS_NAME);
            if (ps != null)
            {
                var printManager = doc.PrintManager;
                // PrintSetup.Delete acts on the current setting, so the export setting has to be
                // made current first.
                printManager.PrintSetup.CurrentPrintSetting = ps;
                printManager.PrintSetup.Delete();
                // Restores only when GetPrintManager has captured a setting during this session.
                if (PrintSetting != null)
                {
                    doc.PrintManager.PrintSetup.CurrentPrintSetting = PrintSetting;
                }
            }
            t.Commit();
        }
        catch (Exception) { }
        finally
        {
            if (t != null) t.Dispose();
        }
    }

    /// <summary>
    /// Searches rotations for the one that gives the smallest rectangle around the corners in the
    /// X/Z plane. It tests 16 angles (0, 0.1, …, 1.5 radians) and keeps the centre, extents and
    /// angle of the smallest area. It then serializes the result twice: once in the local frame and
    /// once moved by basePoint, angleOffset and origin.
    /// </summary>
    private static void ComputeSheetRotation(List<XYZ> corners, Point3D basePoint, double userOffset, Point3D origin, double angleOffset, out string viewpointSer, out string viewpointDeser)
    {
        Point3D viewpoint = default(Point3D);
        double bestAngle = 0;
        double minSize = double.MaxValue;

        double minDim1 = double.MaxValue;
        double minDim2 = double.MaxValue;

        for (float angle = 0f; (double)angle < (0.5 * Math.PI); angle += 0.1f) /* Step 0.1 * 360 / (2 * PI) = ~5.72 degrees*/
        {
            PointMath rot = PointMath.FromAngle(-angle);
            Point3D rotVec;
            double minX = double.MaxValue;
            double minZ = double.MaxValue;
            double maxX = double.MinValue;
            double maxZ = double.MinValue;
            foreach (XYZ corner in corners)
            {
                rotVec = rot.Transform(new Point3D(corner.X, corner.Y, corner.Z));
                if (rotVec.X < minX)
                    minX = rotVec.X;

                if (rotVec.Z < minZ)
                    minZ = rotVec.Z;

                if (rotVec.X > maxX)
                    maxX = rotVec.X;

                if (rotVec.Z > maxZ)
                    maxZ = rotVec.Z;
            }
            double X = maxX - minX;
            double Y = maxZ - minZ;
            // The strict comparison means a tie keeps the earlier, smaller angle.
            if ((X) * (Y) < minSize)
            {
                minDim1 = X;
                minDim2 = Y;
                minSize = minDim1 * minDim2;
                bestAngle = angle;
                // The rectangle centre is found in the rotated frame and rotated back by +angle
                // into the corners' frame. Y is left at 0 here and set after the loop.
                viewpoint = PointMath.FromAngle(angle).Transform(new Point3D((minX + maxX) / 2, 0.0, (minZ + maxZ) / 2));
            }
        }
        // Rotation is about the vertical axis, so the Y extent does not depend on the angle and is
        // measured once on the raw corners.
        double minY = double.MaxValue;
        double maxY = double.MinValue;

        foreach (XYZ corner in corners)
        {
            if (corner.Y < minY)
                minY = corner.Y;
            if (corner.Y > maxY)
                maxY = corner.Y;
        }
        viewpoint.Y = (maxY + minY) / 2;

        Point3D pos;
        // Orders pos so its first component is the longer horizontal side. For example, extents
        // X=2 and Z=5 give pos (5, height, 2), and a quarter turn is added to bestAngle to match.
        if (minDim1 >= minDim2)
        {
            pos = new Point3D(minDim1, (maxY - minY), minDim2);
        }
        else
        {
            pos = new Point3D(minDim2, (maxY - minY), minDim1);
            bestAngle += (float)(Math.PI / 2);
        }
        // The user offset enlarges all three extents by the same amount.
        pos = pos + new Point3D(userOffset, userOffset, userOffset);
        // With no corners every candidate area is infinite, so none is accepted. The viewpoint
        // stays default with Y computed as 0, bestAngle stays 0, and pos is reset to zero here.
        if (corners.Count == 0)
            pos = Point3D.Zero();

        // The first string is in the corners' own frame. The angle uses invariant culture so the
        // decimal separator does not depend on the machine locale.
        viewpointSer = "<Viewpoint Position=\"" + viewpoint.ToString("") + "\" Extra=\"" + pos.ToString("") + "\" Rotation=\"" + bestAngle.ToString("", CultureInfo.InvariantCulture) + "\" />";
        bestAngle += angleOffset;
        // The second string adds angleOffset to the angle and maps the centre through basePoint,
        // the angleOffset rotation and the origin translation. The extents in pos are unchanged.
        viewpoint = origin + PointMath.FromAngle(angleOffset).Transform(basePoint + viewpoint);

        viewpointDeser = "<Viewpoint Position=\"" + viewpoint.ToString("") + "\" Extra=\"" + pos.ToString("") + "\" Rotation=\"" + bestAngle.ToString("", CultureInfo.InvariantCulture) + "\" />";
    }

    /// <summary>
    /// Exports one item with three outcomes. Empty or off-sheet results go to nonExported, and
    /// results whose hash matches the previous checksum go to unchangedDrawings. Otherwise the
    /// drawing is fully exported and described in drInfoList. drawingStatusHash is set in every
    /// case, and levels, export files and untracked working-folder files are appended at the end in
    /// every case.
    /// </summary>
    private static void ExportSheetDrawing(SetupWizard.ExportOptions.ExportItem exportItem, ExportOptions parameters, SetupWizard.ExportOptions options, SetupWizard.ExportOptions.FormatSettings format, byte[] encryptionKey, Point3D origin, double angleOffset, List<DrawingInfo> drInfoList, List<LevelInfo> levelInfoList, Dictionary<int, LevelInfo> levelInfoDict, ref Dictionary<string, string> nonExported, ref string drawingStatusHash, Dictionary<string, string> previousChecksums, ref Dictionary<string, string> unchangedDrawings)
    {
        SheetExportState state = new SheetExportState();
        state.PlacementOptions = options;
        state.ModelFile = exportItem;
        // Combined rotation and translation, used only for the drawing origin. Direction vectors
        // further down get the rotation alone.
        PointMath transform = PointMath.FromAngle(angleOffset) * PointMath.FromTranslation(origin);
        Document doc = state.PlacementOptions.GetDocument();
        List<ExportResult> exportFiles = new List<ExportResult>();
        Autodesk.Revit.DB.View dv = doc.GetElement(new ElementId(state.ModelFile.ViewId)) as Autodesk.Revit.DB.View;
        // For sheets this level is replaced through the out parameter of ExportSheet.
        Level level = dv.GenLevel;
        AppLogger.GetInstance().Log("Exporting " + dv.Name, null, false, true);
        state.Sheet = dv as ViewSheet;
        if (state.Sheet != null)
        {
            string sheetName = SetupWizard.PropertyFormatter.FormatName(state.ModelFile.Name, state.ModelFile.Number, state.PlacementOptions.NameFormat);
            // ExportSheet receives the item's ViewportId, so a single viewport of the sheet can be
            // exported.
            state.View = ExportSheet(doc, encryptionKey, parameters.GetWorkingFolder(), state.Sheet, state.ModelFile.ViewportId, sheetName, out level, state.PlacementOptions.IncludeLevels);
            if (state.PlacementOptions.IsLocalExport)
            {
                state.View.Background = state.PlacementOptions.SheetBackground;
            }
        }
        else
        {
            state.View = ExportViewToDwfx(doc, encryptionKey, parameters.GetWorkingFolder(), dv);
            if (state.PlacementOptions.IsLocalExport)
            {
                state.View.Background = state.PlacementOptions.ViewBackground;
            }
        }

        Dictionary<string, string[]> fileOptions = new Dictionary<string, string[]>();
        // The export's FilePath is relative to the working folder. The combined path is read back
        // here and may be deleted later with File.Delete.
        state.OutputFolder = Path.Combine(parameters.GetWorkingFolder(), state.View.FilePath);
        List<FileFormats.ModelFileInfo> modelFiles = FileFormats.ReadModelFiles(state.OutputFolder, false, false, true, true, true, fileOptions, false, true);
        // Only the first model file read back is used for elements and documents.
        state.Elements = modelFiles[0].Elements;
        state.Tags = modelFiles[0].Documents;

        // The empty array closes the hash. The two time strings let a Version attribute equal to
        // the file creation time, or one second before it, be recognised.
        byte[] checkSumBuffer = Enumerable.Empty<byte>().ToArray();
        DateTime creationTime = File.GetCreationTime(state.OutputFolder);
        string creationTimeString = creationTime.ToString();
        string creationTimeStringMinusOne = creationTime.AddSeconds(-1).ToString();
        MD5 md5 = MD5.Create();
        // Hashes each document's XML, followed by the XML of every element with the same Index, in
        // collection order. A SourceFile Version that matches the creation time is blanked so the
        // export timestamp does not change the hash between otherwise identical runs.
        foreach (FileFormats.EntityDocument g in state.Tags)
        {
            var memoryStreamGroup = new MemoryStream();
            g.ToXml().Save(memoryStreamGroup);
            var memoryGroup = memoryStreamGroup.ToArray();
            md5.TransformBlock(memoryGroup, 0, memoryGroup.Length, null, 0);
            foreach (ElementReader p2 in state.Elements)
            {
                var memoryStreamPart = new MemoryStream();
                if (p2.Index == g.Index)
                {
                    XElement el = p2.ToXml(false);
                    if (p2 is SourceFile)
                    {
                        if (el.Attribute("Version").Value.ToString() == creationTimeString || el.Attribute("Version").Value.ToString() == creationTimeStringMinusOne)
                        {
                            el.SetAttributeValue("Version", String.Empty);
                        }
                    }
                    el.Save(memoryStreamPart);
                    memoryGroup = memoryStreamPart.ToArray();
                    md5.TransformBlock(memoryGroup, 0, memoryGroup.Length, null, 0);
                }
            }
        }
        md5.TransformFinalBlock(checkSumBuffer, 0, 0);
        drawingStatusHash = ToHexString(md5.Hash);

        bool foundChecksumMatch = false;
        // The drawing counts as unchanged only when a checksum is stored for this ExternalId and
        // equals the new hash.
        if (previousChecksums.ContainsKey(state.ModelFile.ExternalId))
        {
            foundChecksumMatch = previousChecksums[state.ModelFile.ExternalId] == drawingStatusHash;
        }
        // On sheets the content bounds are compared with the sheet outline converted from feet to
        // metres. No overlap marks a viewport placed off the sheet.
        BoundingBox2 bb = FileFormats.GetBounds(state.Elements, false, false);
        bool foundBadViewport = false;
        if (state.Sheet != null)
        {
            BoundingBoxUV boundingBoxUv = UnitConverter.FeetToMetres(((Autodesk.Revit.DB.View)state.Sheet).Outline);
            var b = new BoundingBox2(new Double2(boundingBoxUv.Min.U, boundingBoxUv.Min.V), new Double2(boundingBoxUv.Max.U, boundingBoxUv.Max.V));
            foundBadViewport = !bb.Intersects(b);
        }
        // Checked before the checksum, so an empty or off-sheet drawing is reported as not
        // exported even if its hash matches. The intermediate file is deleted, and any error doing
        // so is ignored.
        if ((bb.GetSize().X < 1e-9f) || foundBadViewport)
        {
            AppLogger.GetInstance().Log("No export of " + ((state.Sheet != null) ? "viewport" : "view") + " / " + dv.Name, null, false, true);
            nonExported[state.ModelFile.Id] = dv.Name;
            try
            {
                File.Delete(state.OutputFolder);
            }
            catch (Exception)
            {
            }
        }
        else if (foundChecksumMatch)
        {
            AppLogger.GetInstance().Log("No export of " + ((state.Sheet != null) ? "viewport" : "view") + " " + dv.Name, null, false, true);
            // Add throws if this ExternalId is already in unchangedDrawings.
            unchangedDrawings.Add(state.ModelFile.ExternalId, state.ModelFile.Name);
            try
            {
                File.Delete(state.OutputFolder);
            }
            catch (Exception)
            {
            }
        }
        else
        {
            // Every later drawing write goes through state.PlaceViewsOnSheet with a full target
            // path.
            Action<string> exportDrawing = new Action<string>(state.PlaceViewsOnSheet);
            exportFiles.Add(state.View);

            // Extra formats apply only to sheets with a non-empty format and an existing folder.
            // The name is the sheet number plus the format, with invalid file-name characters
            // replaced by underscores, so A/101 with pdf gives A_101.pdf. Any failure, such as
            // File.Copy finding an existing target, is ignored.
            if (state.Sheet != null && state.PlacementOptions.ExtraFormat != string.Empty && Directory.Exists(state.PlacementOptions.ExtraFormatFolder))
            {
                try
                {
                    string fn = state.Sheet.SheetNumber + "." + state.PlacementOptions.ExtraFormat;
                    foreach (var invalidFileNameChar in Path.GetInvalidFileNameChars())
                    {
                        fn = fn.Replace(invalidFileNameChar.ToString(), "_");
                    }

                    string exportFolder = state.PlacementOptions.ExtraFormatFolder;
                    string exportType = state.PlacementOptions.ExtraFormat.ToLower();
                    if (exportType == Properties.Settings.Default.FileTypeFilePdf)
                    {
                        File.Copy(Path.Combine(parameters.GetWorkingFolder(), state.View.FilePath), Path.Combine(exportFolder, fn));
                    }
                    else if (exportType == Properties.Settings.Default.FileTypeFileDwg)
                    {
                        ExportViewDwf(dv, exportFolder, fn);
                    }
                    else if (exportType == Properties.Settings.Default.FileTypeFileIfc)
                    {
                        DwfExporter.ExportSheet(doc, exportFolder, fn, dv, encryptionKey);
                    }
                    else if (exportType == Properties.Settings.Default.FileTypeFileSkp)
                    {
                        exportDrawing(Path.Combine(exportFolder, fn));
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            // Server export writes the drawing under a unique name and saves upload metadata for
            // the single CadFile with a matching ExternalId; Single throws if there are none or
            // several. It then registers the archive as the only external entry.
            if (!state.PlacementOptions.IsLocalExport)
            {
                parameters.buildVersion = GetUniqueFileName(dv, parameters.GetWorkingFolder(), Properties.Settings.Default.FileTypeFileSkp);
                exportDrawing(Path.Combine(parameters.GetWorkingFolder(), parameters.buildVersion));

                PririLorFile cadFile = state.PlacementOptions.CadFiles.Single(state.MatchesExternalId);
                ExportResult2 metadataFile = SaveUploadMetadata(parameters.GetWorkingFolder(), cadFile, parameters.buildVersion, state.PlacementOptions.Revision, state.PlacementOptions.IssueDate);
                parameters.entries.Add(metadataFile);
                state.View.MetadataFile = metadataFile.FilePath;

                ExportResult2 f1 = new ExportResult2(parameters.buildVersion);
                f1.IsExternal = true;
                // Only one external entry is allowed per parameters. A second one throws with the
                // project id, the existing active entry's path and the new path.
                if (parameters.entries.Any(entry => entry.IsExternal))
                {
                    throw new Exception(Properties.Resources.DA_ERROR_DUPLICATE_ARCHIVE_PROJECT + parameters.projectId + Properties.Resources.DA_ERROR_DUPLICATE_ARCHIVE_EXISTING + parameters.entries.First(DelegateCache.Instance.IsEntryActive).FilePath + Properties.Resources.DA_ERROR_DUPLICATE_ARCHIVE_NEW + f1.FilePath);
                }
                parameters.entries.Add(f1);
                parameters.archiveFileName = f1.FilePath;
            }
            else if (state.PlacementOptions.IsLocalExport)
            {
                string skpName = string.Empty;
                // Invalid characters split the view name and are replaced by underscores, so Level
                // 1: Plan becomes Level 1_ Plan.
                string fileName = string.Join("_", dv.Name.Split(Path.GetInvalidFileNameChars()));

                int num;
                string extension;
                if (state.Sheet != null)
                {
                    num = 0;
                    extension = Properties.Settings.Default.FileTypeFileSkp;
                    skpName = fileName + extension;
                    // Avoids overwriting: if X.ext exists it tries X_0.ext, then X_1.ext and so
                    // on, and uses the first free name.
                    while (File.Exists(Path.Combine(parameters.GetWorkingFolder(), skpName)))
                    {
                        skpName = fileName + "_" + num++ + extension;
                    }
                    exportDrawing(Path.Combine(parameters.GetWorkingFolder(), skpName));
                }
                else
                {
                    num = 0;
                    extension = Properties.Settings.Default.FileTypeFileDwg;
                    skpName = fileName + extension;
                    while (File.Exists(Path.Combine(parameters.GetWorkingFolder(), skpName)))
                    {
                        skpName = fileName + "_" + num++ + extension;
                    }
                    exportDrawing(Path.Combine(parameters.GetWorkingFolder(), skpName));
                    // Plain views also go through DwfExporter under the same name in the working
                    // folder, after the drawing is written there.
                    DwfExporter.ExportSheet(doc, parameters.GetWorkingFolder(), skpName, dv, encryptionKey);
                }
                ExportResult2 f1 = new ExportResult2(skpName);
                f1.IsExternal = true;
                parameters.entries.Add(f1);
                parameters.archiveFileName = f1.FilePath;

                // Facility metadata is written once per set of placement options, and the flag
                // stops repeats on later drawings.
                if (!state.PlacementOptions.MetadataSaved)
                {
                    ExportResult2 fmFile = SaveFmMetadata(parameters.GetWorkingFolder(), state.PlacementOptions);
                    parameters.entries.Add(fmFile);
                    state.PlacementOptions.MetadataSaved = true;
                }
            }

            // Put discipline info
            if (format.DisciplineParameter != null)
            {
                // Reads discipline from the configured parameter, or empty when the view lacks it.
                // On failure the error is logged and Discipline keeps its previous value. When no
                // parameter is configured the fixed format value is used.
                try
                {
                    state.View.Discipline = (dv.ParametersMap.Contains(format.DisciplineParameter)) ? Encryptor.ParameterToString(dv.ParametersMap[format.DisciplineParameter], doc) : string.Empty;
                }
                catch (Exception ex)
                {
                    AppLogger.GetInstance().Log(Properties.Resources.DA_ERROR_FETCH_STDISCRIPLINE + format.DisciplineParameter + "\r\n" + ex.Message, null, true, true);
                }
            }
            else
            {
                state.View.Discipline = format.Discipline;
            }

            // Put subdiscipline info
            if (format.SubDisciplineParameter != null)
            {
                // Same lookup for subdiscipline, but with no fixed fallback when no parameter is
                // configured.
                try
                {
                    state.View.SubDiscipline = (dv.ParametersMap.Contains(format.SubDisciplineParameter)) ? Encryptor.ParameterToString(dv.ParametersMap[format.SubDisciplineParameter], doc) : string.Empty;
                }
                catch (Exception ex)
                {
                    AppLogger.GetInstance().Log(Properties.Resources.DA_ERROR_FETCH_SUBSDISCRIPLINE + format.SubDisciplineParameter + "\r\n" + ex.Message, null, true, true);
                }
            }

            // Sheets keep the Sheet type. Plain views get a grid index and a type mapped from
            // ViewType, with unlisted types becoming Drawing. A sheet with a viewport gets a grid
            // index for the view in that viewport.
            DrawingTypeEnum drawingType = DrawingTypeEnum.Sheet;

            if (state.Sheet == null)
            {
                var gridFile = WriteGridIndex(doc, dv, state.View, parameters.GetWorkingFolder(), null);
                if (gridFile != null) parameters.entries.Add(gridFile);

                switch (dv.ViewType)
                {
                    case ViewType.AreaPlan:
                        drawingType = DrawingTypeEnum.AreaPlan;
                        break;
                    case ViewType.CeilingPlan:
                        drawingType = DrawingTypeEnum.CeilingPlan;
                        break;
                    case ViewType.Detail:
                        drawingType = DrawingTypeEnum.Detail;
                        break;
                    case ViewType.Elevation:
                        drawingType = DrawingTypeEnum.Elevation;
                        break;
                    case ViewType.EngineeringPlan:
                        drawingType = DrawingTypeEnum.EngineeringPlan;
                        break;
                    case ViewType.FloorPlan:
                        drawingType = DrawingTypeEnum.FloorPlan;
                        break;
                    case ViewType.Section:
                        drawingType = DrawingTypeEnum.Section;
                        break;
                    default:
                        drawingType = DrawingTypeEnum.Drawing;
                        break;
                }
            }
            else if (state.ModelFile.ViewportId.HasValue)
            {
                Viewport viewport = (Viewport)doc.GetElement(new ElementId(state.ModelFile.ViewportId.Value));
                Autodesk.Revit.DB.View revitView = (Autodesk.Revit.DB.View)doc.GetElement(viewport.ViewId);
                var gridFile = WriteGridIndex(doc, revitView, state.View, parameters.GetWorkingFolder(), state.Sheet);
                if (gridFile != null) parameters.entries.Add(gridFile);
            }

            // The origin is a position, so it gets rotation plus translation. U and V are
            // directions and are only rotated.
            PointMath rotation = PointMath.FromAngle(angleOffset);
            Point3D drawingOrigin = transform.Transform(AngleConverter.ToPoint(state.View.OriginPoint));
            Point3D uVec = rotation.Transform(AngleConverter.ToPoint(state.View.UDirection));
            Point3D vVec = rotation.Transform(AngleConverter.ToPoint(state.View.VDirection));

            // OriginalElevation is NaN when the view has no elevation, otherwise it is shifted by
            // origin.Y. Mapped is true for a positive viewport id or for any specific view type
            // other than Sheet and Drawing.
            DrawingInfo drawingInfo = new DrawingInfo
            {
                ExternalID = state.ModelFile.ExternalId,
                Name = state.View.Name,
                OriginalElevation = state.View.Elevation.HasValue ? state.View.Elevation.Value + origin.Y : double.NaN,
                LevelExternalID = null,
                Origin = new DrawingInfoVec3 { X = drawingOrigin.X, Y = drawingOrigin.Y, Z = drawingOrigin.Z },
                UVec = new DrawingInfoVec3 { X = uVec.X, Y = uVec.Y, Z = uVec.Z },
                VVec = new DrawingInfoVec3 { X = vVec.X, Y = vVec.Y, Z = vVec.Z },
                Discipline = state.View.Discipline,
                SubDiscipline = state.View.SubDiscipline,
                Type = drawingType,
                Mapped = (state.ModelFile.ViewportId.HasValue && state.ModelFile.ViewportId.Value > 0) || (drawingType != DrawingTypeEnum.Sheet && drawingType != DrawingTypeEnum.Drawing)
            };

            // For tiles, the label becomes the drawing number and the name is reformatted with it.
            if (state.View is ExportTile tile)
            {
                drawingInfo.DrawingNumber = tile.Label;
                drawingInfo.Name = SetupWizard.PropertyFormatter.FormatName(drawingInfo.Name, drawingInfo.DrawingNumber, state.PlacementOptions.NameFormat);
            }

            // One LevelInfo is kept per level id in levelInfoDict, so drawings on the same level
            // share it. Its elevation is converted from feet to metres and shifted by origin.Y,
            // and its ExternalID is the encrypted UniqueId.
            if (level != null && state.PlacementOptions.IncludeLevels)
            {
                LevelInfo levelInfo = null;
                if (!levelInfoDict.TryGetValue(level.Id.IntegerValue, out levelInfo))
                {
                    levelInfo = new LevelInfo
                    {
                        Elevation = UnitConverter.FeetToMetres(level.ProjectElevation) + origin.Y,
                        Has3D = true,
                        Name = level.Name,
                        ExternalID = Encryptor.Encrypt(level.UniqueId, encryptionKey)
                    };
                    levelInfoDict.Add(level.Id.IntegerValue, levelInfo);
                }
                drawingInfo.LevelExternalID = levelInfo.ExternalID;
            }

            // parameters.drawingInfo holds only the most recent drawing, while drInfoList collects
            // all of them.
            parameters.drawingInfo = drawingInfo;
            drInfoList.Add(drawingInfo);
        }

        // Runs for every outcome. It appends all values currently in levelInfoDict, including ones
        // added by earlier calls with the same dictionary.
        levelInfoList.AddRange(levelInfoDict.Values);
        parameters.entries.AddRange(exportFiles.Cast<FileReference2>());
        // Any top-level working-folder file that matches the search pattern but that no entry
        // matches by lowercased name, according to FileNameMatcher, is added as a new entry.
        foreach (string file in Directory.GetFiles(parameters.GetWorkingFolder(), Properties.Settings.Default.FileSearchPattern, SearchOption.TopDirectoryOnly))
        {
            FileNameMatcher matcher = new FileNameMatcher();
            string fileName = Path.GetFileName(file);
            matcher.Target = fileName.ToLower();
            if (parameters.entries.Where(matcher.MatchesName).Count() <= 0)
            {
                parameters.entries.Add(new ExportResult2(fileName));
            }
        }
    }
}
