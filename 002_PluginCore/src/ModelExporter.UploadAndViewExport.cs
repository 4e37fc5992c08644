/*
 * Supports an upload and view-export pass. It applies level records from an upload session to
 * level and drawing lists, and rewrites attachment entries inside a zip. It submits changes and
 * uploads each session file through remote clients, collecting per-file error messages instead of
 * stopping. It exports views and sheets to DWF/DWG under numbered file names, then scans each
 * exported view for tag elements and adds their referenced element's UniqueId as a positioned
 * label on the writer. Numbering uses the static ViewIndexes map and DefaultStep counter, so a
 * view keeps one number for as long as the map holds it.
 */
#region Namespaces
using Autodesk.Revit.DB;
using BoxUpload;
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using LevelInfo = PluginCore.RPC.LevelInfo;
using Path = System.IO.Path;
#endregion

public sealed partial class ModelExporter
{
    #region private methods

    /// <summary>
    /// For each session level record whose ElementId is a key in levels, updates that LevelInfo in
    /// place and appends it to updatedLevels; unmatched records are skipped, and two records for
    /// one id add the same object twice.
    /// </summary>
    private static void ApplyLevelUpdates(BoxUpload.UploadSession session, List<DrawingInfo> drawings, Dictionary<int, LevelInfo> levels,
        out List<LevelInfo> updatedLevels)
    {
        updatedLevels = new List<LevelInfo>();

        foreach (BoxUpload.UploadSession.LevelRecord record in session.LevelRecords)
        {
            LevelInfo levelInfo;
            if (!levels.TryGetValue(record.ElementId, out levelInfo))
            {
                continue;
            }

            // A null LevelName keeps the level's ExternalID, so no drawing needs relinking; only
            // group, user type and Name (from LevelCode) change, and Elevation and Has3D are left
            // as they were.
            if (record.LevelName == null)
            {
                levelInfo.DefaultDrawingExternalID = record.LevelGroup;
                levelInfo.UserType = record.UserType;
                levelInfo.Name = record.LevelCode;
                updatedLevels.Add(levelInfo);
                continue;
            }

            // Drawings are relinked before ExternalID is overwritten below, because the match
            // compares against the old id; e.g. ExternalID "L1" and LevelName "Ground" turn every
            // drawing with LevelExternalID "L1" into "Ground". Swapping the order would leave
            // those drawings on "L1".
            foreach (DrawingInfo drawingInfo in drawings)
            {
                if (drawingInfo.LevelExternalID == levelInfo.ExternalID)
                {
                    drawingInfo.LevelExternalID = record.LevelName;
                }
            }

            levelInfo.ExternalID = record.LevelName;
            levelInfo.DefaultDrawingExternalID = record.LevelGroup;
            levelInfo.UserType = record.UserType;
            // A record without an elevation sets the level to 0.0 rather than keeping its previous
            // value.
            levelInfo.Elevation = record.Elevation.HasValue ? record.Elevation.Value : 0.0;
            levelInfo.Has3D = true;
            updatedLevels.Add(levelInfo);
        }
    }

    /// <summary>
    /// For each attachment whose FileName is a key in contents, replaces the bytes of the matching
    /// zip entry and reads them back into attachment.Data. Any exception is logged and not
    /// rethrown, so the caller gets no failure signal.
    /// </summary>
    private static void UpdateZipEntries(string zipPath, Dictionary<string, byte[]> contents, List<FileAttachment> attachments)
    {
        try
        {
            using (var archive = ZipFile.Open(zipPath, ZipArchiveMode.Update))
            {
                // Candidates are filtered once by a name suffix; the lookup below takes the first
                // candidate whose FullName contains the attachment name, so "a.xml" would also
                // match an entry named "data.xml".
                List<ZipArchiveEntry> list = archive.Entries.Where((ZipArchiveEntry entry) => entry.Name.EndsWith(StringResolver.Decode(344087225))).ToList();
                foreach (FileAttachment attachment in attachments.Where((FileAttachment item) => contents.ContainsKey(item.FileName)))
                {
                    ZipArchiveEntry zipArchiveEntry = list.FirstOrDefault((ZipArchiveEntry entry) => entry.FullName.Contains(attachment.FileName));
                    if (zipArchiveEntry != null)
                    {
                        using (var streamWriter = new StreamWriter(zipArchiveEntry.Open()))
                        {
                            // Truncating first stops shorter new content from leaving trailing
                            // bytes of the old entry.
                            streamWriter.BaseStream.SetLength(0L);
                            streamWriter.BaseStream.Write(contents[attachment.FileName], 0, contents[attachment.FileName].Length);
                        }

                        // The entry is reopened after the writer is disposed, so Data holds the
                        // bytes as stored in the archive.
                        MemoryStream memoryStream = new MemoryStream();
                        zipArchiveEntry.Open().CopyTo(memoryStream);
                        attachment.Data = memoryStream.ToArray();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344089871), ex, true, true);
        }
    }

    /// <summary>
    /// Builds one key/value pair per New or Update change, taking PendingChanges before Changes,
    /// with the ExternalId as key and a label composed with the session version as value. It then
    /// returns whatever ListFiles gives back for that list, the trimmed document file name and the
    /// family and view counts.
    /// </summary>
    private static List<PririLorFile> SubmitModelUpload(BoxUpload.UploadSession session)
    {
        List<KeyValueStringString> list = new List<KeyValueStringString>();
        foreach (BoxUpload.UploadSession.ChangeRecord change in session.PendingChanges.Concat(session.Changes))
        {
            if (change.Kind != BoxUpload.UploadSession.ChangeRecord.ChangeKind.New
                && change.Kind != BoxUpload.UploadSession.ChangeRecord.ChangeKind.Update)
            {
                continue;
            }

            list.Add(new KeyValueStringString
            {
                Key = change.ExternalId,
                Value = StringHelpers.ComposeLabel(change.Description, change.Source, session.Version)
            });
        }

        // The same four constructor arguments are used wherever this file creates a
        // TypeNameBinder.
        TypeNameBinder client = new TypeNameBinder(session.ModelPath, session.CadOptions.ProjectID, session.AuthContext.PrimaryFormat().GetTitle(), CADProgramEnum.Revit);
        string name = Path.GetFileName(GetDocumentFileName(session.GetDocument()));
        // Replace removes every occurrence of the decoded text, not only a suffix.
        name = name.Replace(StringResolver.Decode(344074629), string.Empty);
        return client.ListFiles(list, session.ShouldUpload, name, new int?(session.FamilyCount), session.ViewCount);
    }

    /// <summary>
    /// Returns the errors list of the validation result, or null only when no result object comes
    /// back; a result with an empty list is returned as that empty list.
    /// </summary>
    private static List<string> ValidateSubmission(BoxUpload.UploadSession session, List<string> files)
    {
        TypeNameBinder client = new TypeNameBinder(session.ModelPath, session.CadOptions.ProjectID, session.AuthContext.PrimaryFormat().GetTitle(), CADProgramEnum.Revit);
        ValidationResult validationResult = client.ValidateSelectionWithLimit(session.Files, files, session.ViewCount, false);
        if (validationResult != null)
        {
            return validationResult.errors;
        }
        return null;
    }

    /// <summary>
    /// Uploads every session file, then the extra files, catching failures per file so one error
    /// doesn't stop the rest. The model file is uploaded without a drawing id; any other file is
    /// uploaded only if its ExternalID names a drawing in uploadResult and is otherwise skipped
    /// without a message. Returns the collected messages, or null when there are none.
    /// </summary>
    private static List<string> UploadDrawings(BoxUpload.UploadSession session, UploadResult uploadResult, List<string> extraFiles)
    {
        ErrorLogger.GetInstance().Log(StringResolver.Decode(344089897), null, false, true);
        RevitTimedJob job = new RevitTimedJob(session.ModelPath, session.CadOptions.ProjectID, session.AuthContext.PrimaryFormat().GetTitle(), 20);
        // ToDictionary throws on a duplicate ExternalID; this sits outside every try block, so it
        // propagates to the caller before any upload starts.
        Dictionary<string, int> drawingIds = uploadResult.Drawings.ToDictionary((UploadResultDrawingInfo drawing) => drawing.ExternalID, (UploadResultDrawingInfo drawing) => drawing.ID);
        List<string> list = new List<string>();
        foreach (PririLorFile cadfile in session.Files)
        {
            try
            {
                var boxUploadMetaData = new BoxUploadMetaData()
                {
                    Filename = cadfile.Name,
                    FolderID = cadfile.FolderID,
                    MasterID = cadfile.MasterID,
                    Properties = (from x in cadfile.Properties
                                  select new KeyValueIntString
                                  {
                                      Key = x.PropertyDefinitionMasterID,
                                      Value = x.DummyString
                                  }).ToList<KeyValueIntString>(),
                    StatusCodeID = cadfile.SelectedStatusID,
                    UploadLogID = session.SourceId,
                    SelectedPackageID = session.ProjectId
                };
                if (cadfile.ModelFile)
                {
                    // DateTime.Now.Ticks is read per call, so each file gets its own tick value.
                    job.UploadFileContent(null, boxUploadMetaData, DateTime.Now.Ticks, null, null, uploadResult.BuildingModelID, uploadResult.BuildingModelBaseID);
                }
                else if (drawingIds.ContainsKey(cadfile.ExternalID))
                {
                    job.UploadFileContent(null, boxUploadMetaData, DateTime.Now.Ticks, cadfile.ExternalID, new int?(drawingIds[cadfile.ExternalID]), uploadResult.BuildingModelID, uploadResult.BuildingModelBaseID);
                }
            }
            catch (Exception ex)
            {
                // Authentication failures put the exception message into the user-facing line,
                // while other failures get a fixed suffix; both paths log the type, message and
                // stack trace.
                if (ex is TypeNameBinder.AuthenticationException)
                {
                    list.Add(StringResolver.Decode(344089922) + cadfile.Name + StringResolver.Decode(344089959) + ex.Message);
                }
                else
                {
                    list.Add(StringResolver.Decode(344089922) + cadfile.Name + StringResolver.Decode(344090007));
                }
                ErrorLogger.GetInstance().Log(ex.GetType().ToString() + StringResolver.Decode(344071037) + ex.Message, null, true, true);
                ErrorLogger.GetInstance().Log(ex.StackTrace, null, true, true);
            }
        }
        // Extra files go up in one call, so a single failure yields one message for the whole
        // batch.
        if (extraFiles.Any<string>())
        {
            try
            {
                job.SetItemsWithIndex(extraFiles, uploadResult.BuildingModelBaseID);
            }
            catch (Exception ex2)
            {
                if (ex2 is TypeNameBinder.AuthenticationException)
                {
                    list.Add(ex2.Message);
                }
                else
                {
                    list.Add(StringResolver.Decode(344089985));
                }
                ErrorLogger.GetInstance().Log(ex2.GetType().ToString() + StringResolver.Decode(344071037) + ex2.Message, null, true, true);
                ErrorLogger.GetInstance().Log(ex2.StackTrace, null, true, true);
            }
        }
        // Null rather than an empty list tells the caller that every upload succeeded.
        if (list.Any<string>())
        {
            return list;
        }
        return null;
    }

    /// <summary>
    /// Returns the id from CreateFolder(name) with a null message, or, on any failure, a null id
    /// and a message; only the two authentication exception types put their text into the message.
    /// </summary>
    private static Tuple<int?, string> LookupIdByName(BoxUpload.UploadSession session, string name)
    {
        Tuple<int?, string> result;
        try
        {
            TypeNameBinder client = new TypeNameBinder(session.ModelPath, session.CadOptions.ProjectID, session.AuthContext.PrimaryFormat().GetTitle(), CADProgramEnum.Revit);
            result = new Tuple<int?, string>(new int?(client.CreateFolder(name)), null);
        }
        catch (Exception ex)
        {
            string message;
            if (ex is TypeNameBinder.AuthenticationException || ex is TypeNameBinder.AuthException)
            {
                message = StringResolver.Decode(344090030) + ex.Message;
            }
            else
            {
                message = StringResolver.Decode(344090100);
            }
            ErrorLogger.GetInstance().Log(ex.GetType().ToString() + StringResolver.Decode(344071037) + ex.Message, null, true, true);
            ErrorLogger.GetInstance().Log(ex.StackTrace, null, true, true);
            result = new Tuple<int?, string>(null, message);
        }
        return result;
    }

    /// <summary>
    /// Parses the text from the first occurrence of a decoded marker to its end as XML and returns
    /// one root attribute's value. Returns null when the marker is absent or the attribute is
    /// missing; malformed XML after the marker makes Parse throw, and this method doesn't catch it.
    /// </summary>
    private static string ExtractXmlAttribute(string text)
    {
        int start = text.IndexOf(StringResolver.Decode(344065165));
        string result;
        if (start < 0)
        {
            result = null;
        }
        else
        {
            XDocument xdocument = XDocument.Parse(text.Substring(start));
            if (xdocument.Root.Attribute(StringResolver.Decode(344065123)) == null)
            {
                result = null;
            }
            else
            {
                result = xdocument.Root.Attribute(StringResolver.Decode(344065123)).Value;
            }
        }
        return result;
    }

    /// <summary>
    /// Concatenates the bytes in order, each formatted with the same format string; an empty array
    /// gives an empty string.
    /// </summary>
    private static string BytesToHex(byte[] dataBuffer)
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < dataBuffer.Length; i++)
        {
            stringBuilder.Append(dataBuffer[i].ToString(StringResolver.Decode(344089628)));
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Keeps ASCII letters, digits, '.', ',' and '_' and maps every other character to '-', so
    /// length is preserved: "My Plan/1.dwg" becomes "My-Plan-1.dwg". A null argument throws when
    /// Length is read.
    /// </summary>
    public static string SanitizeFileName(string fileName)
    {
        string original = fileName;
        fileName = string.Empty;
        for (int i = 0; i < original.Length; i++)
        {
            char c = original[i];
            fileName += ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '.' || c == ',' || c == '_' ? c : '-').ToString();
        }
        return fileName;
    }

    /// <summary>
    /// Next number to hand out to a view that has none yet; numbering starts at 1.
    /// </summary>
    private static int DefaultStep = 1;

    /// <summary>
    /// View-to-number map shared by all exports; the code here only adds entries, so a view keeps
    /// its first number.
    /// </summary>
    internal static Dictionary<View, int> ViewIndexes = new Dictionary<View, int>();

    /// <summary>
    /// Gives a view its stored number, or the next DefaultStep value on first use, then tries
    /// "&lt;n&gt;&lt;ext&gt;" and then "&lt;n&gt;" plus separator plus 0, 1, ... until no such file
    /// exists in folder. E.g. view 3 with "3.dwf" already present yields "3" + separator + "0.dwf".
    /// Returns the bare name, not the full path.
    /// </summary>
    internal static string MakeUniqueFileName(View view, string folder, string extension)
    {
        int index;
        if (!ViewIndexes.TryGetValue(view, out index))
        {
            index = DefaultStep++;
            ViewIndexes.Add(view, index);
        }
        string baseName = index.ToString();
        int counter = 0;
        string candidate = baseName;
        for (; File.Exists(Path.Combine(folder, candidate + extension));)
        {
            candidate = baseName + StringResolver.Decode(344077214) + counter++;
        }
        return candidate + extension;
    }

    private static MeshFaceEntry ExportSheet(Document document, byte[] data, string folder, ViewSheet sheet, int? number, string label, out Level level, bool option)
    {
        string fileName = MakeUniqueFileName(sheet, folder, StringResolver.Decode(344089611));

        MeshFaceEntry sheetViewInfo = SheetViewports.ExportSheetToDwf(document, folder, fileName, sheet, data, number, label, out level, option);

        // Labels are registered only after the sheet export returns; for a sheet, RegisterViews
        // walks each placed viewport.
        RegisterViews(sheetViewInfo, document, sheet, data);
        return sheetViewInfo;
    }

    private static BoundsElementWriter ExportView(Document document, byte[] data, string folder, View view)
    {
        string fileName = MakeUniqueFileName(view, folder, StringResolver.Decode(344090301));
        BoundsElementWriter writer = DrawingViewHelper.ExportViewToDwg(document, folder, fileName, view, data);

        RegisterViews(writer, document, view, data);
        return writer;
    }

    /// <summary>
    /// Exports with DWFX options, starting from paper format 9, then adjusts format and orientation
    /// from the view outline. Any error while measuring is swallowed, so the export still runs with
    /// the defaults. CropBoxExists is set on the writer after export.
    /// </summary>
    private static BoundsElementWriter ExportViewDwf(Document document, byte[] data, string folder, View view)
    {
        string filename = MakeUniqueFileName(view, folder, StringResolver.Decode(344089611));
        DWFXExportOptions options = new DWFXExportOptions();
        options.CropBoxVisible = false;
        options.ExportingAreas = true;
        options.ExportObjectData = false;
        options.ImageFormat = DWFImageFormat.Lossless;
        options.StopOnError = false;
        options.PaperFormat = (ExportPaperFormat)9;
        try
        {
            // E.g. a converted extent of U=0.9, V=0.6 has maximum 0.9 > 0.84, which selects format
            // 10; |0.9| < |0.6| is false, so the layout stays landscape.
            BoundingBoxUV boundingBoxUV = UnitConversion.FeetToMeters(view.Outline);
            UV uv = boundingBoxUV.Max - boundingBoxUV.Min;
            if (Math.Max(uv.U, uv.V) > 0.84)
            {
                options.PaperFormat = (ExportPaperFormat)10;
            }

            options.PortraitLayout = (Math.Abs(uv.U) < Math.Abs(uv.V));
        }
        catch
        {
        }
        BoundsElementWriter writer = DrawingViewHelper.ExportViewWithOptions(document, folder, filename, view, data, options);
        writer.CropBoxExists = true;
        RegisterViews(writer, document, view, data);

        return writer;
    }

    /// <summary>
    /// Exports with fixed DWF options and a fresh eight-byte array, discards the returned writer
    /// and registers no labels.
    /// </summary>
    private static void ExportDwfQuick(View view, string folder, string fileName)
    {
        DWFExportOptions options = new DWFExportOptions();
        options.CropBoxVisible = false;
        options.ExportingAreas = true;
        options.ExportObjectData = false;
        options.ImageFormat = DWFImageFormat.Lossless;
        options.StopOnError = false;
        options.PaperFormat = (ExportPaperFormat)9;
        DrawingViewHelper.ExportViewWithOptions(view.Document, folder, fileName, view, new byte[8], options);
    }

    /// <summary>
    /// Names the file after ownerView when one is given, so the grid file shares the owner's
    /// number. Writes one element per straight grid in the view, holding the sanitized name and the
    /// start and end points in writer coordinates. Curved grids are skipped, and a view without
    /// grids still produces a file with only the root.
    /// </summary>
    private static ElementTypeName WriteGridFile(Document document, View view, BoundsElementWriter writer, string folder, View ownerView)
    {
        string fileName = MakeUniqueFileName(ownerView ?? view, folder, StringResolver.Decode(344089655));
        ElementTypeName result = new ElementTypeName(fileName);
        XDocument xdocument = new XDocument();
        XElement root = new XElement(StringResolver.Decode(344089639));
        xdocument.Add(root);
        foreach (Grid grid in new FilteredElementCollector(document, view.Id).OfClass(typeof(Grid)).OfType<Grid>())
        {
            if (grid.IsCurved)
            {
                continue;
            }

            Double2 start = writer.ToUv(grid.Curve.GetEndPoint(0));
            Double2 end = writer.ToUv(grid.Curve.GetEndPoint(1));
            // InvariantCulture keeps '.' as the decimal mark on any locale, e.g. 1.5 and not
            // "1,5", so the joined coordinate text reads the same everywhere.
            string startText = start.X.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture) + StringResolver.Decode(344073742) + start.Y.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture);
            string endText = end.X.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture) + StringResolver.Decode(344073742) + end.Y.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture);
            XElement element = new XElement(StringResolver.Decode(344089688));
            root.Add(element);
            element.SetAttributeValue(StringResolver.Decode(344077602), TextSanitizer.Sanitize(grid.Name, StringResolver.Decode(344074151)));
            element.SetAttributeValue(StringResolver.Decode(344089669), startText);
            element.SetAttributeValue(StringResolver.Decode(344089713), endText);
        }
        xdocument.Save(Path.Combine(folder, fileName));
        return result;
    }

    /// <summary>
    /// Builds a name-keyed map of every View in the document, where a later view with a duplicate
    /// name overwrites an earlier one, and passes it to the per-view overload. A sheet is labelled
    /// through each view placed on it, with that view as its own label view; any other view is
    /// labelled directly.
    /// </summary>
    private static void RegisterViews(BoundsElementWriter writer, Document document, View view, byte[] data)
    {
        Dictionary<string, View> dictionary = new Dictionary<string, View>();
        FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
        filteredElementCollector.OfClass(typeof(View));
        foreach (Element element in filteredElementCollector)
        {
            View candidate = element as View;
            if (candidate == null)
            {
                continue;
            }
            dictionary[candidate.Name] = candidate;
        }

        ViewSheet sheet = view as ViewSheet;
        if (sheet != null)
        {
            foreach (ElementId current in sheet.GetAllViewports())
            {
                Viewport viewport = document.GetElement(current) as Viewport;
                View placedView = document.GetElement(viewport.ViewId) as View;
                if (placedView != null)
                {
                    RegisterViews(writer, document, dictionary, placedView, placedView, data);
                }
            }
        }
        else
        {
            RegisterViews(writer, document, dictionary, view, view, data);
        }
    }

    /// <summary>
    /// Adds one entry per tagged element of the view at the centre of its bounding box in
    /// labelView: the referenced element's UniqueId as the label (ExportUtilities's
    /// AddElementLabels does the same for its drawings). A failure is logged and ends the view.
    /// </summary>
    private static void RegisterViews(BoundsElementWriter writer, Document document, Dictionary<string, View> views, View view, View labelView, byte[] data)
    {
        try
        {
            Options options = new Options();
            options.ComputeReferences = true;
            options.IncludeNonVisibleObjects = true;
            options.View = labelView;
            foreach (Element element in new FilteredElementCollector(document, view.Id))
            {
                // Only elements whose runtime type is exactly Element (tags) are taken.
                if (element.GetType() != typeof(Element))
                {
                    continue;
                }
                // Tries the first built-in parameter, then the second; if neither exists, or its
                // id resolves to no element, the element is skipped.
                Parameter parameter = element.get_Parameter((BuiltInParameter)(-1140755)) ?? element.get_Parameter((BuiltInParameter)(-1152380));
                Element referenced = parameter == null ? null : document.GetElement(parameter.AsElementId());
                BoundingBoxXYZ box = referenced == null ? null : element.get_BoundingBox(labelView);
                if (box == null)
                {
                    continue;
                }
                // Uses the box centre, e.g. Min (0,0,0) and Max (2,4,0) give (1,2,0), before
                // mapping it to writer coordinates.
                Double2 position = ResolvePointOffset((box.Min + box.Max) * 0.5, writer, labelView);
                writer.Entries.Add(new XmlSerializableBase.UvEntry { OffsetU = position.X, OffsetV = position.Y, Label = referenced.UniqueId, Note = StringResolver.Decode(344089727) });
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344089705) + view.Name + StringResolver.Decode(344080250) + ex.Message, null, true, true);
        }
    }

    /// <summary>
    /// Maps a point with writer.ToUv by default. If the writer is a MeshFaceEntry with a placement
    /// for this view, the first such placement projects the point instead, so points from views
    /// placed on a sheet land in sheet coordinates.
    /// </summary>
    private static Double2 ResolvePointOffset(XYZ point, BoundsElementWriter writer, View view)
    {
        Double2 position = writer.ToUv(point);
        MeshFaceEntry entry = writer as MeshFaceEntry;
        if (entry != null && entry.Entries != null)
        {
            SheetViewports.Placement placement = entry.Entries.FirstOrDefault((SheetViewports.Placement item) => item.View.Id == view.Id);
            if (placement != null)
            {
                position = entry.ProjectToUv(point, placement);
            }
        }

        return position;
    }

    public static List<Type> FindTypesAssignableTo<T>()
    {
        return FindTypesAssignableTo<T>(Assembly.GetAssembly(typeof(T)));
    }

    /// <summary>
    /// Returns every type in the assembly that T is assignable from, including T itself, interfaces
    /// and abstract types; GetTypes throws ReflectionTypeLoadException if any type fails to load.
    /// </summary>
    public static List<Type> FindTypesAssignableTo<T>(Assembly assembly)
    {
        return (from type in assembly.GetTypes()
                where typeof(T).IsAssignableFrom(type)
                select type).ToList<Type>();
    }

    #endregion
}
