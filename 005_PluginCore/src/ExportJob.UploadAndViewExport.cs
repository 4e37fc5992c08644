/*
 * Helper steps of an export job that turn Revit views and sheets into exported files and push them
 * to a remote project. ApplyLevelInfo merges the wizard's level choices into level records and
 * moves drawings onto the new level IDs. BuildUploadRequest, ValidateUpload, UploadDrawings and
 * LookupExternalId each build their own provider or session from the context's server URL, project
 * ID and token, so they share no connection state. The Export methods name their output through
 * GetUniqueFileName, which keeps a per-view number in the static ViewIndexes and ExportVersion
 * across calls. After exporting, they call CollectViewIndex to record the views involved in the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using PluginCore.RPC;

public sealed partial class ExportJob
{
    /// <summary>
    /// Builds the output list from the wizard's level records, in their order, and drops any record
    /// whose LevelAgaveId is not in levelsInfo. The LevelInfo objects are the dictionary's own
    /// instances, so these changes also show through levelsInfo.
    /// </summary>
    private static void ApplyLevelInfo(SetupWizard.ExportOptions viewSet
   , List<DrawingInfo> drawingsInfo, Dictionary<int, LevelInfo> levelsInfo,
           out List<LevelInfo> levels)
    {
        levels = new List<LevelInfo>();

        foreach (SetupWizard.ExportOptions.DrawingRecord info in viewSet.levels)
        {
            LevelInfo li;
            if (!levelsInfo.TryGetValue(info.LevelAgaveId, out li))
                continue;

            // Without a DWF sheet, the level keeps its ExternalID, Elevation and Has3D. Only the
            // default drawing, user type and name come from the record.
            if (info.DWFSheet == null)
            {
                li.DefaultDrawingExternalID = info.DefaultDWF;
                li.UserType = info.UserType;
                li.Name = info.LevelName;
                levels.Add(li);
                continue;
            }

            // Drawings must be retargeted before the level's ExternalID is overwritten, because
            // the match compares against the old ID. E.g. level 'L1' with DWFSheet 'S9': every
            // drawing with LevelExternalID 'L1' becomes 'S9', and then the level itself becomes
            // 'S9'.
            foreach (DrawingInfo di in drawingsInfo)
            {
                if (di.LevelExternalID == li.ExternalID)
                    di.LevelExternalID = info.DWFSheet;
            }
            li.ExternalID = info.DWFSheet;
            li.DefaultDrawingExternalID = info.DefaultDWF;
            li.UserType = info.UserType;
            // A missing elevation is stored as 0. Unlike the sheetless branch, Name is left as it
            // was.
            li.Elevation = ((info.Elevation.HasValue) ? info.Elevation.Value : 0);
            li.Has3D = true;
            levels.Add(li);
        }
    }

    /// <summary>
    /// Opens the archive at streamUrl for update. For each blob that has replacement bytes in
    /// fileStreams and a matching .html entry, it overwrites the entry and copies the entry's
    /// contents into the blob's Data. Blobs without a matching entry are left untouched. Any
    /// exception is logged and swallowed, so the caller gets no failure signal.
    /// </summary>
    private static void WriteEntriesToZip(string streamUrl,
        Dictionary<string, byte[]> fileStreams,
        List<EmbeddedBlob> exportViews)
    {
        try
        {
            using (ZipArchive archive = ZipFile.Open(streamUrl, ZipArchiveMode.Update))
            {
                // Matching uses the entry's file name only, not its folder path. When several
                // folders hold the same name, FirstOrDefault below takes the first.
                var entries = archive.Entries.Where(app => app.Name.EndsWith(".html")).ToList();
                foreach (var exportViewInfo in exportViews.Where(app => fileStreams.ContainsKey(app.Name)))
                {
                    var file = entries.FirstOrDefault(app => app.Name == exportViewInfo.Name);
                    if (file != null)
                    {
                        using (StreamWriter writer = new StreamWriter(file.Open()))
                        {
                            // Truncating first means a shorter replacement leaves no trailing
                            // bytes of the old content.
                            writer.BaseStream.SetLength(0);

                            writer.BaseStream.Write(fileStreams[exportViewInfo.Name], 0, fileStreams[exportViewInfo.Name].Length);
                        }
                        // The entry is opened again after the writer has been disposed, and the
                        // bytes read back become the blob's Data.
                        var ms = new MemoryStream();
                        file.Open().CopyTo(ms);

                        exportViewInfo.Data = ms.ToArray();
                    }
                }
            }
        }
        catch (Exception e)
        {
            AppLogger.GetInstance().Log(StringTable.Get(-417516879), e, true, true);
        }
    }

    /// <summary>
    /// Collects metadata for DWF and sheet items, keyed by item key. The provider then turns these
    /// into upload file descriptors for the sheets folder and version.
    /// </summary>
    private static List<PririLorFile> BuildUploadRequest(SetupWizard.ExportOptions context)
    {
        List<KeyValueStringString> fileData = new List<KeyValueStringString>();
        foreach (SetupWizard.ExportOptions.ExportItem dwg in context.dwfList.Concat(context.sheetList))
        {
            // Only items in New or Update status are uploaded; every other status gets no entry.
            if (dwg.Status != SetupWizard.ExportOptions.ExportItem.ItemStatus.New
                && dwg.Status != SetupWizard.ExportOptions.ExportItem.ItemStatus.Update)
                continue;

            fileData.Add(new KeyValueStringString()
            {
                Key = dwg.Key,
                Value = SetupWizard.PropertyFormatter.BuildFileMetadata(dwg.FilePath, dwg.A360Filename, context.MetaProperties)
            });
        }

        BoxFolderProvider toBox = new BoxFolderProvider(context.ServerUrl
                               , context.Project.ProjectID
                               , context.Settings.GetConfig().GetToken()
                               , CADProgramEnum.Revit);

        // Passes the document's sheet file name as the base name, without its directory and with
        // every 'exports_' occurrence removed. E.g. 'C:\out\exports_Tower.dwfx' gives
        // 'Tower.dwfx'.
        string q = Path.GetFileName(GetSheetFileName(context.GetDocument()));
        q = q.Replace("exports_", string.Empty);
        return toBox.GetPririLorFiles(fileData, context.SheetsFolder, q, context.VersionID, context.UseFileNameForSheetIdentification);
    }

    /// <summary>
    /// Validates context.Files against the given names. Returns null when the provider returns no
    /// result, and otherwise returns the result's errors list unchanged.
    /// </summary>
    private static List<string> ValidateUpload(SetupWizard.ExportOptions context, List<string> fileNames)
    {
        BoxFolderProvider toBox = new BoxFolderProvider(context.ServerUrl
                               , context.Project.ProjectID
                               , context.Settings.GetConfig().GetToken()
                               , CADProgramEnum.Revit);
        ValidationResult errors = toBox.ValidateFiles(context.Files, fileNames, context.UseFileNameForSheetIdentification, false);
        if (errors == null)
            return null;
        return errors.errors;
    }

    /// <summary>
    /// Uploads each file in context.Files, then deletes the files in deletedList. It returns
    /// user-facing error lines, or null when nothing failed. A failure on one file is recorded and
    /// logged and the loop moves on, so the remaining files are still tried.
    /// </summary>
    private static List<string> UploadDrawings(SetupWizard.ExportOptions context, UploadResult uploadResult, List<string> deletedList)
    {
        AppLogger.GetInstance().Log(StringTable.Get(-417516905), null, false, true);
        BoxUploadSession session = new BoxUploadSession(context.ServerUrl
                               , context.Project.ProjectID
                               , context.Settings.GetConfig().GetToken()
                               , 20);

        // Maps ExternalID to server drawing ID. ToDictionary throws if two drawings share an
        // ExternalID, and that happens before any upload starts.
        Dictionary<string, int> drawingIds = uploadResult.Drawings.ToDictionary(drawing => drawing.ExternalID, drawing => drawing.ID);
        List<string> errorFiles = new List<string>();
        foreach (PririLorFile file in context.Files)
        {
            try
            {
                BoxUploadMetaData metaData = new BoxUploadMetaData()
                {
                    Filename = file.Name,
                    FolderID = file.FolderID,
                    MasterID = file.MasterID,
                    Properties = file.Properties.Select(property => new KeyValueIntString() { Key = property.Key, Value = property.Value }).ToList(),
                    StatusCodeID = file.SelectedStatusID,
                    UploadLogID = context.UploadLogID,
                    SelectedPackageID = context.PackageID
                };
                // Model files are uploaded without a drawing link. Other files are uploaded only
                // when the server returned a drawing for their ExternalID, and are skipped
                // silently otherwise.
                if (file.ModelFile)
                {
                    session.UploadFile(null, metaData, DateTime.Now.Ticks, null, null, uploadResult.BuildingModelID, uploadResult.BuildingModelBaseID);
                }
                else if (drawingIds.ContainsKey(file.ExternalID))
                {
                    session.UploadFile(null, metaData, DateTime.Now.Ticks, file.ExternalID, drawingIds[file.ExternalID], uploadResult.BuildingModelID, uploadResult.BuildingModelBaseID);
                }
            }
            catch (Exception e)
            {
                // API errors put the server message into the user text. Other exceptions get a
                // generic line, and their details go only to the log.
                if (e is BoxFolderProvider.ApiException)
                    errorFiles.Add(StringTable.Get(-417516804) + file.Name + StringTable.Get(-417516839) + e.Message);
                else
                    errorFiles.Add(StringTable.Get(-417516804) + file.Name + StringTable.Get(-417517015));
                AppLogger.GetInstance().Log(e.GetType().ToString() + StringTable.Get(-417510205) + e.Message, null, true, true);
                AppLogger.GetInstance().Log(e.StackTrace, null, true, true);
            }
        }

        // Deletion runs once, for the whole list, after all uploads, and only when the list is
        // non-empty.
        if (deletedList.Any())
        {
            try
            {
                session.DeleteFiles(deletedList, uploadResult.BuildingModelBaseID);
            }
            catch (Exception e)
            {
                if (e is BoxFolderProvider.ApiException)
                    errorFiles.Add(e.Message);
                else
                    errorFiles.Add(StringTable.Get(-417516993));
                AppLogger.GetInstance().Log(e.GetType().ToString() + StringTable.Get(-417510205) + e.Message, null, true, true);
                AppLogger.GetInstance().Log(e.StackTrace, null, true, true);
            }
        }

        // Null rather than an empty list signals success.
        if (errorFiles.Any())
            return errorFiles;
        return null;
    }

    /// <summary>
    /// Returns the file ID with a null message on success. When the lookup throws, it returns a
    /// null ID with a user message instead of letting the exception propagate.
    /// </summary>
    private static Tuple<int?, string> LookupExternalId(SetupWizard.ExportOptions context, string externalId)
    {
        try
        {
            BoxFolderProvider toBox = new BoxFolderProvider(context.ServerUrl
                                   , context.Project.ProjectID
                                   , context.Settings.GetConfig().GetToken()
                                   , CADProgramEnum.Revit);
            return new Tuple<int?, string>(toBox.FindFileId(externalId), null);
        }
        catch (Exception e)
        {
            string message;
            // Both API and auth errors show the server's message; anything else gets a generic
            // text.
            if (e is BoxFolderProvider.ApiException || e is BoxFolderProvider.ApiAuthException)
                message = StringTable.Get(-417517040) + e.Message;
            else
                message = StringTable.Get(-417516982);
            AppLogger.GetInstance().Log(e.GetType().ToString() + StringTable.Get(-417510205) + e.Message, null, true, true);
            AppLogger.GetInstance().Log(e.StackTrace, null, true, true);
            return new Tuple<int?, string>(null, message);
        }
    }

    /// <summary>
    /// Skips the text before the first occurrence of a marker string, parses the rest as XML and
    /// returns one attribute of the root element. Returns null when the marker is absent or the
    /// root lacks the attribute. Text after the marker that is not well-formed XML makes
    /// XDocument.Parse throw.
    /// </summary>
    private static string ReadXmlAttribute(string text)
    {
        int start = text.IndexOf(StringTable.Get(-417508557));
        if (start >= 0)
        {
            XDocument doc = XDocument.Parse(text.Substring(start));
            if (doc.Root.Attribute(StringTable.Get(-417508387)) != null)
                return doc.Root.Attribute(StringTable.Get(-417508387)).Value;
            return null;
        }
        return null;
    }

    /// <summary>
    /// Formats each byte with the same format string and joins the results in order. An empty array
    /// gives an empty string.
    /// </summary>
    private static string ToHexString(byte[] bytes)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < bytes.Length; i++)
        {
            builder.Append(bytes[i].ToString(StringTable.Get(-417516638)));
        }
        return builder.ToString();
    }

    /// <summary>
    /// Keeps ASCII letters, digits, '.', ',' and '_' and replaces every other character with '-',
    /// one for one, so the length is unchanged. E.g. 'Level 1/A' becomes 'Level-1-A'. Non-ASCII
    /// letters such as 'é' also become '-'.
    /// </summary>
    public static string SanitizeFileName(string name)
    {
        string source = name;
        name = string.Empty;
        for (int i = 0; i < source.Length; i++)
        {
            char c = source[i];
            name += (c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z' || c >= '0' && c <= '9' || c == '.' || c == ',' || c == '_' ? c : '-').ToString();
        }
        return name;
    }

    /// <summary>
    /// Gives each view a number taken from the shared ExportVersion counter the first time the view
    /// is seen, and reuses it on later calls for the same view. If a file with that name already
    /// exists in the folder, a separator and a counter from 0 upward are appended until a free name
    /// is found. E.g. for view number 7: '7' plus extension, then '7' plus separator plus '0', then
    /// '1'.
    /// </summary>
    internal static string GetUniqueFileName(View view, string folder, string extension)
    {
        int index;
        if (!ViewIndexes.TryGetValue(view, out index))
        {
            index = ExportVersion++;
            ViewIndexes.Add(view, index);
        }
        string baseName = index.ToString();
        int counter = 0;
        string name = baseName;
        // Only the disk is checked, so two calls made before either file is written return the
        // same name.
        while (File.Exists(Path.Combine(folder, name + extension)))
        {
            name = baseName + StringTable.Get(-417504224) + (counter++).ToString();
        }
        return name + extension;
    }

    /// <summary>
    /// Exports the sheet as a tile under a unique file name, then indexes the views placed on it.
    /// The level is passed back out from the tile exporter.
    /// </summary>
    private static ExportTile ExportSheet(Document document, byte[] key, string folder, ViewSheet sheet, int? sheetIndex, string title, out Level level, bool includeLinks)
    {
        string fileName = GetUniqueFileName(sheet, folder, StringTable.Get(-417516619));
        ExportTile tile = ViewInfoSource.ExportSheetTile(document, folder, fileName, sheet, key, sheetIndex, title, out level, includeLinks);
        CollectViewIndex(tile, document, sheet, key);
        return tile;
    }

    /// <summary>
    /// Same naming and indexing as ExportSheet, but produces an image through DwfExporter.
    /// </summary>
    private static ExportResult ExportViewImage(Document document, byte[] key, string folder, View view)
    {
        string fileName = GetUniqueFileName(view, folder, StringTable.Get(-417517309));
        ExportResult result = DwfExporter.ExportImage(document, folder, fileName, view, key);
        CollectViewIndex(result, document, view, key);
        return result;
    }

    /// <summary>
    /// Exports one view to DWFx on ANSI D paper. It switches to ANSI E when the outline, converted
    /// from feet to metres, exceeds 0.84 in either direction, and picks portrait when the outline
    /// is taller than it is wide.
    /// </summary>
    private static ExportResult ExportViewToDwfx(Document document, byte[] key, string folder, View view)
    {
        string fileName = GetUniqueFileName(view, folder, StringTable.Get(-417516619));
        DWFXExportOptions options = new DWFXExportOptions();
        options.CropBoxVisible = false;
        options.ExportingAreas = true;
        options.ExportObjectData = false;
        options.ImageFormat = DWFImageFormat.Lossless;
        options.StopOnError = false;
        options.PaperFormat = ExportPaperFormat.ANSI_D;
        // If the outline cannot be read or converted, the exception is swallowed and the export
        // goes ahead with the options set above.
        try
        {
            BoundingBoxUV outline = UnitConverter.FeetToMetres(view.Outline);
            UV size = outline.Max - outline.Min;
            // E.g. an outline of 1.0 by 0.6 picks ANSI E in landscape, while 0.8 by 0.5 keeps ANSI
            // D.
            if (Math.Max(size.U, size.V) > 0.84)
                options.PaperFormat = ExportPaperFormat.ANSI_E;
            options.PortraitLayout = Math.Abs(size.U) < Math.Abs(size.V);
        }
        catch
        {
        }
        ExportResult result = DwfExporter.ExportDwfx(document, folder, fileName, view, key, options);
        result.IsDwfx = true;
        CollectViewIndex(result, document, view, key);
        return result;
    }

    /// <summary>
    /// Uses the same fixed options as ExportViewToDwfx but always ANSI D, with no outline check. It
    /// writes to the caller's file name, records no view index and returns nothing.
    /// </summary>
    private static void ExportViewDwf(View view, string folder, string fileName)
    {
        DWFExportOptions options = new DWFExportOptions();
        options.CropBoxVisible = false;
        options.ExportingAreas = true;
        options.ExportObjectData = false;
        options.ImageFormat = DWFImageFormat.Lossless;
        options.StopOnError = false;
        options.PaperFormat = ExportPaperFormat.ANSI_D;
        DwfExporter.ExportDwfx(view.Document, folder, fileName, view, new byte[8], options);
    }

    /// <summary>
    /// Writes an XML file with one element per straight grid in the view, holding its name and both
    /// end points projected through the export result. Curved grids are left out. The file is named
    /// after nameView when one is given, and after the view otherwise. Returns a provider holding
    /// the file name.
    /// </summary>
    private static NameProviderBase WriteGridIndex(Document document, View view, ExportResult result, string folder, View nameView)
    {
        string fileName = GetUniqueFileName(nameView ?? view, folder, StringTable.Get(-417516663));
        NameProviderBase provider = new NameProviderBase(fileName);
        XDocument doc = new XDocument();
        XElement root = new XElement(StringTable.Get(-417516647));
        doc.Add(root);
        foreach (Grid grid in new FilteredElementCollector(document, view.Id).OfClass(typeof(Grid)).OfType<Grid>())
        {
            if (!grid.IsCurved)
            {
                Double2 start = result.ToPoint2D(grid.Curve.GetEndPoint(0));
                Double2 end = result.ToPoint2D(grid.Curve.GetEndPoint(1));
                // Invariant culture keeps the decimal separator independent of the user's locale.
                string startText = start.X.ToString(StringTable.Get(-417516654), CultureInfo.InvariantCulture) + StringTable.Get(-417500752) + start.Y.ToString(StringTable.Get(-417516654), CultureInfo.InvariantCulture);
                string endText = end.X.ToString(StringTable.Get(-417516654), CultureInfo.InvariantCulture) + StringTable.Get(-417500752) + end.Y.ToString(StringTable.Get(-417516654), CultureInfo.InvariantCulture);
                XElement element = new XElement(StringTable.Get(-417516570));
                root.Add(element);
                element.SetAttributeValue(StringTable.Get(-417504612), TextSanitizer.ApplyReplacements(grid.Name, StringTable.Get(-417501159)));
                element.SetAttributeValue(StringTable.Get(-417516549), startText);
                element.SetAttributeValue(StringTable.Get(-417516593), endText);
            }
        }
        doc.Save(Path.Combine(folder, fileName));
        return provider;
    }

    /// <summary>
    /// Maps every view in the document by name, then hands the result to the six-argument overload.
    /// For a sheet it passes each view placed on the sheet; for any other view it passes the view
    /// itself. When names repeat, the last view the collector returns wins.
    /// </summary>
    private static void CollectViewIndex(ExportResult result, Document document, View view, byte[] key)
    {
        Dictionary<string, View> viewsByName = new Dictionary<string, View>();
        FilteredElementCollector collector = new FilteredElementCollector(document);
        collector.OfClass(typeof(View));
        foreach (Element element in collector)
        {
            View candidate = element as View;
            if (candidate == null)
                continue;
            viewsByName[candidate.Name] = candidate;
        }

        if (view is ViewSheet)
        {
            foreach (ElementId viewportId in ((ViewSheet)view).GetAllViewports())
            {
                Viewport viewport = document.GetElement(viewportId) as Viewport;
                // Viewports whose ViewId does not resolve to a View are skipped.
                View placedView = document.GetElement(viewport.ViewId) as View;
                if (placedView != null)
                    CollectViewIndex(result, document, viewsByName, placedView, placedView, key);
            }
        }
        else
        {
            CollectViewIndex(result, document, viewsByName, view, view, key);
        }
    }

    /// <summary>
    /// Projects a model point with the result's general transform. For tile results, it uses the
    /// element holder of the given view instead, when the tile has one. Otherwise it falls back to
    /// the general projection.
    /// </summary>
    private static Double2 ProjectPointToView(XYZ point, ExportResult result, View view)
    {
        Double2 projected = result.ToPoint2D(point);
        ExportTile tile = result as ExportTile;
        if (tile != null)
        {
            if (tile.Elements != null)
            {
                ViewInfoSource.ElementHolder holder = tile.Elements.FirstOrDefault(element => element.ViewId == view.Id);
                if (holder != null)
                    projected = tile.ToUv(point, holder);
            }
        }
        return projected;
    }

    /// <summary>
    /// Searches the assembly that declares T.
    /// </summary>
    public static List<Type> FindTypes<T>()
    {
        return FindTypes<T>(Assembly.GetAssembly(typeof(T)));
    }

    /// <summary>
    /// Returns every non-abstract type in the assembly that is assignable to T, including T itself
    /// when it is concrete. Interfaces are excluded because they count as abstract. GetTypes throws
    /// ReflectionTypeLoadException if any type fails to load.
    /// </summary>
    public static List<Type> FindTypes<T>(Assembly assembly)
    {
        Type targetType = typeof(T);
        return assembly.GetTypes().Where(type => targetType.IsAssignableFrom(type) && !type.IsAbstract).ToList();
    }
}
