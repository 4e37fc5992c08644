/*
 * Exports one Revit sheet or view into a package folder and writes the metadata files that go with
 * it. ConfigurePrintSettings creates or selects a named print setting and forces high raster
 * quality and fixed layout options. Through GetPrintManager it also stores the setting that was
 * current before into the static PrintSetting field, which DeleteTemporaryPrintSetting later
 * restores after removing the named setting. ExportDrawing exports the drawing and hashes its
 * content, then either skips it or writes the drawing, metadata, grid and bounds files into the
 * folder. It records a DrawingInfo, and any LevelInfo, in the caller's lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using BoxUpload;
using PluginCore.RPC;

public sealed partial class ModelExporter
{
    /// <summary>
    /// Holds the print setting that was current the last time GetPrintManager succeeded; it is
    /// static, so each call overwrites it whatever the document, and DeleteTemporaryPrintSetting
    /// only restores it when it is non-null.
    /// </summary>
    private static IPrintSetting PrintSetting;

    #region Generate upload package
    /// <summary>
    /// Saves the metadata file that is used when uploading a CAD model.
    /// </summary>
    /// <param name="folderpath">Location to save metadata file.</param>
    public static ConstantNameDescriptor SaveCadUploadXml(string folderpath, PririLorFile model, string dbePdfFilePath, int? uploadLogID, int? selectedPackageId)
    {
        // Each model property becomes a key/value pair of its definition master id and its string
        // value; model.Properties must be non-null or Select throws.
        var md = new BoxUploadMetaData
        {
            Filename = model.Name,
            FolderID = model.FolderID,
            MasterID = model.MasterID,
            AreaFileID = model.AreaFileID,
            Properties = model.Properties.Select(
                x => new KeyValueIntString { Key = x.PropertyDefinitionMasterID, Value = x.DummyString }).ToList(),
            StatusCodeID = model.SelectedStatusID,
            DbePdfFilePath = dbePdfFilePath,
            UploadLogID = uploadLogID, 
            SelectedPackageID = selectedPackageId
        };
        // SaveFmMetadataXml writes the same file name, so calling both methods on one folder
        // leaves only the later file, because XDocument.Save replaces an existing file.
        var name = "Calbedex_MetaData.xml";
        var filename = Path.Combine(folderpath, name);
        var xmlS = new XmlObjectMapper();
        var xD = xmlS.ToElement(md, name);
        var doc = new XDocument();
        doc.Add(xD);
        doc.Save(filename);
        // The descriptor carries only the bare file name, not the full path, because the package
        // item list holds names relative to the package folder.
        return new ConstantNameDescriptor(name);
    }

    public static ConstantNameDescriptor SaveFmMetadataXml(string filepath, BoxUpload.UploadSession fmUploadData)
    {
        // ExtraHeaders tuples become room mappings (Item1 is the match name, Item2 the Revit
        // parameter name), and ExtraFields tuples become room-to-level pairs of unique ids.
        var fmMetaData = new FmMetaData
        {
            RoomMappings = fmUploadData.ExtraHeaders.Select(
                x => new RevitFmRoomMapping
                {
                    CalbedexFmMatchName = x.Item1,
                    RevitParameterName = x.Item2
                }).ToList(),

            RoomLevelMappings = fmUploadData.ExtraFields.Select(
                x => new RoomLevelMapping { RoomUniqueId = x.Item1, LevelUniqueId = x.Item2 }).ToList()
        };
        fmMetaData.SubmitChanges = fmUploadData.ShouldLog;
        fmMetaData.UpdateAreas = fmUploadData.ShouldNotify;
        // ManualFmImport is always true here, whatever the session says; the other three flags are
        // copied from session fields as written.
        fmMetaData.ManualFmImport = true;
        fmMetaData.BuildingBaseId = fmUploadData.ViewCount;

        var name = "Calbedex_MetaData.xml";
        var filename = Path.Combine(filepath, name);
        var xmlS = new XmlObjectMapper();
        var xD = xmlS.ToElement(fmMetaData, name);
        var doc = new XDocument();
        doc.Add(xD);
        doc.Save(filename);
        return new ConstantNameDescriptor(name);
    }


    #endregion

    /// <summary>
    /// Scans every PrintSetting element in the document and returns the first whose name matches
    /// exactly (ordinal, case-sensitive), or null if none does.
    /// </summary>
    private static PrintSetting FindPrintSetting(Document doc, string name)
    {
        PrintSetting current = null;

        var settings = new FilteredElementCollector(doc).OfClass(typeof(PrintSetting)).Cast<PrintSetting>();
        foreach (PrintSetting git in settings)
        {
            if (git.Name == name)
            {
                current = git;
                break;
            }
        }

        return current;
    }

    /// <summary>
    /// Sets the max raster quality for a forced exports 
    /// </summary>
    /// <returns></returns>
    public static bool ConfigurePrintSettings(Document doc)
    {
        // Becomes true only after Commit, so every path that ends early or throws reports false or
        // propagates the exception.
        var success = false;

        // Changing the current print setting or saving one edits the document, so the work needs
        // an open transaction.
        using (var t = new Transaction(doc, "pvExportFloorplans_AdjustPlotQuality"))
        {
            t.Start();

            // GetPrintManager also backs up the current setting into PrintSetting before anything
            // here changes it, so the later restore gets the user's original choice.
            PrintManager current = GetPrintManager(doc);
            if (current == null)
            {
                // Rolling back leaves the document untouched when no print manager is available.
                t.RollBack();

                return false;
            }

            var outputName = StringResolver.Decode(344070218);

            PrintSetting setting = FindPrintSetting(doc, outputName);

            // If the named setting does not exist yet, it is made from the in-session setting with
            // raster quality set to High, saved under that name, and looked up again so setting
            // refers to the stored element.
            if (setting == null)
            {
                current.PrintSetup.CurrentPrintSetting = current.PrintSetup.InSession;

                current.PrintSetup.CurrentPrintSetting.PrintParameters.RasterQuality = RasterQualityType.High;

                current.PrintSetup.SaveAs(outputName);

                setting = FindPrintSetting(doc, outputName);
            }

            // when we arrive, the right setting should exist
            current.PrintSetup.CurrentPrintSetting = setting;

            // Apply pushes the chosen setting to the print manager before the layout options below
            // are checked.
            current.Apply();

            //also sanitize other settings just in case
            if (setting.PrintParameters.PaperPlacement != PaperPlacementType.Center ||
                setting.PrintParameters.ZoomType != ZoomType.FitToPage ||
                setting.PrintParameters.MarginType != Autodesk.Revit.DB.MarginType.NoMargin ||
                setting.PrintParameters.HiddenLineViews != HiddenLineViewsType.VectorProcessing ||
                setting.PrintParameters.ColorDepth != ColorDepthType.Color
                )
            {
                // These five values are written only when at least one differs, so a setting that
                // already matches is not saved again.
                setting.PrintParameters.PaperPlacement = PaperPlacementType.Center;
                setting.PrintParameters.ZoomType = ZoomType.FitToPage;
                setting.PrintParameters.MarginType = Autodesk.Revit.DB.MarginType.NoMargin;
                setting.PrintParameters.HiddenLineViews = HiddenLineViewsType.VectorProcessing;
                setting.PrintParameters.ColorDepth = ColorDepthType.Color;

                try
                {
                    // An InvalidOperationException from Save is ignored, and the transaction still
                    // commits with the values set above.
                    current.PrintSetup.Save();
                }
                catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                {
                }
            }

            t.Commit();
            success = true;
        }

        return success;
    }

    /// <summary>
    /// Returns the document's print manager, or null after logging if reading it throws. As a side
    /// effect it replaces the static PrintSetting backup on every successful call.
    /// </summary>
    private static PrintManager GetPrintManager(Document doc)
    {
        PrintManager printManager = null;
        try
        {
            var pm = doc.PrintManager;
            printManager = pm;

            //backup current parameters 
            if (printManager != null)
            {
                IPrintSetting current = printManager.PrintSetup.CurrentPrintSetting;
                PrintSetting = current;
            }
        }
        catch (Exception e)
        {
            ErrorLogger.GetInstance().Log("Error getting print manager from document", e, false, false);

            printManager = null;
        }

        return printManager;
    }

    //this is done to clean the users settings file from our now temp output settings
    public static void DeleteTemporaryPrintSetting(Document doc)
    {
        // Every exception is discarded, so callers get no sign of whether the setting was deleted
        // or the backup restored.
        try
        {
            using (var t = new Transaction(doc, "pvExportFloorplans_RestorePreviousPlotSettings"))
            {
                t.Start();

                var current = FindPrintSetting(doc, StringResolver.Decode(344070218));

                if (current != null)
                {
                    var settings = doc.PrintManager;
                    // PrintSetup.Delete removes the current setting, so the named setting must be
                    // made current first.
                    settings.PrintSetup.CurrentPrintSetting = current;

                    settings.PrintSetup.Delete();

                    // The previous setting is put back only when a backup exists; otherwise
                    // whatever Revit picks after the delete stays current.
                    if (PrintSetting != null)
                    {
                        doc.PrintManager.PrintSetup.CurrentPrintSetting = PrintSetting;
                    }
                }

                t.Commit();
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// This function solves the rotated bounding box based on the vertex points of the region or scope box that defines the crop region
    /// </summary>
    private static void ComputeRotatedBounds(List<XYZ> pointList, Vector3D position, double padding, Vector3D offset, double rotation, out string xform, out string xformunscaled)
    {
        // Brute-force search for the rotation about Y that gives the smallest X/Z rectangle around
        // the points. Angles go from 0 to 1.5 radians in steps of 0.1 (16 tries), and a quarter
        // turn is enough because a rectangle repeats every 90 degrees. Both best sides start at
        // MaxValue, whose product overflows to +Infinity, so the first finite area always wins.
        double bestAngleRads = 0.0;
        double bestArea = double.MaxValue;
        double bestAreaY = double.MaxValue;
        Vector3D center = default(Vector3D);
        for (float a = 0; a < Math.PI / 2.0; a += 0.1f)
        {
            // Points are rotated by the negative angle, so the box is axis-aligned in that rotated
            // frame.
            AngleMath m = AngleMath.RotateAboutY(-a);

            var minXYZ = new Double2(double.MaxValue, double.MaxValue);
            var maxXYZ = new Double2(double.MinValue, double.MinValue);
            foreach (var p in pointList)
            {
                var tp = m.Transform(new Vector3D(p.X, p.Y, p.Z));

                if (tp.X < minXYZ.X)
                {
                    minXYZ.X = tp.X;
                }

                if (tp.Z < minXYZ.Y)
                {
                    minXYZ.Y = tp.Z;
                }

                if (tp.X > maxXYZ.X)
                {
                    maxXYZ.X = tp.X;
                }

                if (tp.Z > maxXYZ.Y)
                {
                    maxXYZ.Y = tp.Z;
                }
            }

            var width = maxXYZ.X - minXYZ.X;
            var height = maxXYZ.Y - minXYZ.Y;

            // Width and height are compared by their product, so only area decides; on a tie the
            // earlier, smaller angle stays.
            if (width * height < bestArea * bestAreaY)
            {
                bestArea = width;
                bestAreaY = height;

                bestAngleRads = a;

                // The rectangle's centre is found in the rotated frame and rotated back by +a into
                // model space; its Y is a placeholder that is replaced below.
                center = AngleMath.RotateAboutY(a).Transform(new Vector3D((minXYZ.X + maxXYZ.X) / 2d, 0d, (minXYZ.Y + maxXYZ.Y) / 2d));
            }
        }

        // Rotating about Y leaves Y unchanged, so the vertical extent comes straight from the
        // unrotated points.
        double minY2 = double.MaxValue;
        double maxY2 = double.MinValue;

        foreach (var p in pointList)
        {
            if (p.Y < minY2)
            {
                minY2 = p.Y;
            }

            if (p.Y > maxY2)
            {
                maxY2 = p.Y;
            }
        }

        center.Y = (maxY2 + minY2) / 2d;

        Vector3D size;
        // The longer horizontal side always becomes size.X. For example, width 2 and height 5
        // found at 0.3 radians give size (5, dy, 2) and an angle of about 1.8708, a quarter turn
        // more so the box's X axis follows the long side.
        if (bestArea >= bestAreaY)
        {
            size = new Vector3D(bestArea, maxY2 - minY2, bestAreaY);
        }
        else
        {
            size = new Vector3D(bestAreaY, maxY2 - minY2, bestArea);

            bestAngleRads = bestAngleRads + (float)(Math.PI / 2);
        }

        // Padding is added once to each full dimension, not to each side.
        size += new Vector3D(padding, padding, padding);

        // With no points the search never improves on MaxValue and the Y extent becomes MinValue
        // minus MaxValue, so the size is zeroed; centre Y has already become (MaxValue + MinValue)
        // / 2, which is 0.
        if (pointList.Count == 0)
        {
            size = Vector3D.Zero();
        }

        // The first transform string uses the local centre and angle, with nine decimals and
        // invariant culture so the output does not depend on the machine's locale.
        xform = StringResolver.Decode(344090506) + center.Format("F9") + StringResolver.Decode(344090578) + size.Format("F9") + StringResolver.Decode(344090563) + bestAngleRads.ToString("F9", CultureInfo.InvariantCulture) + StringResolver.Decode(344090608);

        // The second string adds the caller's rotation and moves the centre into the shared frame:
        // position is added, the sum is rotated by rotation, and then offset is added.
        bestAngleRads += rotation;
        center = offset + AngleMath.RotateAboutY(rotation).Transform(position + center);

        xformunscaled = StringResolver.Decode(344090506) + center.Format("F9") + StringResolver.Decode(344090578) + size.Format("F9") + StringResolver.Decode(344090563) + bestAngleRads.ToString("F9", CultureInfo.InvariantCulture) + StringResolver.Decode(344090608);
    }

    private static void ExportDrawing(BoxUpload.UploadSession.ChangeRecord change, PackageFolder context, BoxUpload.UploadSession upload, BoxUpload.UploadSession.FileReference reference, byte[] salt, Vector3D origin, double rotation, List<DrawingInfo> drawings, List<LevelInfo> levels, Dictionary<int, LevelInfo> levelMap, ref Dictionary<string, string> skipped, ref string hash, Dictionary<string, string> previousHashes, ref Dictionary<string, string> unchangedViews)
    {
        // The session bundles the state of this one drawing (settings, change record, sheet,
        // exported bounds and elements) so later steps and the session.Run callback share it.
        var session = new SheetExportContext();
        session.GenerationSettings = upload;
        session.KeyRange = change;

        // Used only for the drawing origin below; the U and V axes use the rotation alone, because
        // direction vectors must not be translated.
        AngleMath transform = AngleMath.RotateAboutY(rotation) * AngleMath.Translation(origin);
        Document doc = session.GenerationSettings.GetDocument();

        var boundsWriters = new List<BoundsElementWriter>();

        View view = doc.GetElement(new ElementId(session.KeyRange.ElementId)) as View;

        // For sheets this level is replaced by the out value from ExportSheet; views keep their
        // own generating level.
        var lvl = view.GenLevel;
        ErrorLogger.GetInstance().Log("START " + view.Name, null, false, true);

        session.Sheet = view as ViewSheet;

        if (session.Sheet != null)
        {
            string title = StringHelpers.ComposeLabel(session.KeyRange.Description, session.KeyRange.Source, session.GenerationSettings.Version);
            // Sheets and plain views go through different exporters, and in public mode ExportFlag
            // is taken from a different settings flag in each branch.
            session.ViewBounds = ExportSheet(doc, salt, context.GetPath(), session.Sheet, session.KeyRange.ParentId, title, out lvl, session.GenerationSettings.IsActive);

            if (session.GenerationSettings.IsPublic)
            {
                session.ViewBounds.ExportFlag = session.GenerationSettings.ShouldCompress;
            }
        }
        else
        {
            session.ViewBounds = ExportViewDwf(doc, salt, context.GetPath(), view);

            if (session.GenerationSettings.IsPublic)
            {
                session.ViewBounds.ExportFlag = session.GenerationSettings.ShouldOverwrite;
            }
        }

        var pageCache = new Dictionary<string, string[]>();
        session.OutputName = context.GetPath() + StringResolver.Decode(344073795) + session.ViewBounds.Path;
        // Only the first loaded page is used for entities and page links.
        List<DrawingLoader.Page> pages = DrawingLoader.LoadPagesWithOptions(session.OutputName, false, false, true, true, true, pageCache, false, true);
        session.Elements = pages[0].Entities;
        session.SheetRefs = pages[0].PageLinks;

        // Glyph attributes equal to the export file's creation time, or to one second earlier, are
        // blanked before hashing, so a value matching that time does not make each new export hash
        // differently from the last.
        DateTime created = File.GetCreationTime(session.OutputName);
        string createdText = created.ToString();
        string createdTextEarlier = created.AddSeconds(-1d).ToString();

        // The hash covers each page link's XML followed by the XML of every element whose Depth
        // equals that link's PageIndex, in list order; an element is hashed again for each link
        // that matches its depth.
        MD5 md5 = MD5.Create();
        foreach (DrawingLoader.PageLink link in session.SheetRefs)
        {
            var linkStream = new MemoryStream();
            link.ToXElement().Save(linkStream);
            byte[] bytes = linkStream.ToArray();
            md5.TransformBlock(bytes, 0, bytes.Length, null, 0);

            foreach (SheetElement element in session.Elements)
            {
                var elementStream = new MemoryStream();
                if (element.Depth == link.PageIndex)
                {
                    XElement xml = element.ToXml(false);
                    if (element is Glyph)
                    {
                        if (xml.Attribute(StringResolver.Decode(344090597)).Value.ToString() == createdText || xml.Attribute(StringResolver.Decode(344090597)).Value.ToString() == createdTextEarlier)
                        {
                            xml.SetAttributeValue(StringResolver.Decode(344090597), string.Empty);
                        }
                    }

                    xml.Save(elementStream);
                    bytes = elementStream.ToArray();
                    md5.TransformBlock(bytes, 0, bytes.Length, null, 0);
                }
            }
        }

        // The empty final block finishes MD5 so md5.Hash can be read.
        md5.TransformFinalBlock(new byte[0], 0, 0);
        hash = BytesToHex(md5.Hash);

        bool skip = false;
        // A drawing counts as unchanged only when a hash is stored for the same ExternalId and it
        // equals the new one.
        if (previousHashes.ContainsKey(session.KeyRange.ExternalId))
        {
            skip = previousHashes[session.KeyRange.ExternalId] == hash;
        }

        Bounds2D box = DrawingLoader.ComputeBounds(session.Elements, false, false);

        bool outsideSheet = false;
        if (session.Sheet != null)
        {
            BoundingBoxUV s2 = UnitConversion.FeetToMeters(session.Sheet.Outline);
            var sheetBox = new Bounds2D(new Double2(s2.Min.U, s2.Min.V), new Double2(s2.Max.U, s2.Max.V));
            outsideSheet = !box.Intersects(sheetBox);
        }

        // Empty or off-sheet content is checked before the unchanged case, so an empty drawing is
        // always listed in skipped, keyed by the change's path; any error deleting the exported
        // file is ignored.
        if (box.Size().X < 0.000000001f || outsideSheet)
        {
            ErrorLogger.GetInstance().Log("PrematurelyKilling length or maybe area something tiny" + (session.Sheet != null ? "sheet " : "view ") + StringResolver.Decode(344080250) + view.Name, null, false, true);
            skipped[session.KeyRange.Path] = view.Name;
            try
            {
                File.Delete(session.OutputName);
            }
            catch (Exception)
            {
            }
        }
        else if (skip)
        {
            ErrorLogger.GetInstance().Log("PrematurelyKilling trying to avoid noop and save time for " + (session.Sheet != null ? "sheet " : "view ") + StringResolver.Decode(344090155) + view.Name, null, false, true);
            // Dictionary.Add throws if this ExternalId is already in unchangedViews.
            unchangedViews.Add(session.KeyRange.ExternalId, session.KeyRange.Description);
            try
            {
                File.Delete(session.OutputName);
            }
            catch (Exception)
            {
            }
        }
        else
        {
            // Calling imageGenerated with a target path runs session.Run, which produces the
            // drawing output at that path.
            Action<string> imageGenerated = session.Run;
            // ViewBounds is queued for the package only on this branch, so skipped drawings add no
            // bounds file.
            boundsWriters.Add(session.ViewBounds);

            // The extra copy is made only for sheets, when OwnerName is non-empty and OwnerEmail
            // names an existing directory; OwnerName serves both as the file-name suffix and,
            // lowercased, as the mode, and any failure here is ignored.
            if (session.Sheet != null && session.GenerationSettings.OwnerName != string.Empty && Directory.Exists(session.GenerationSettings.OwnerEmail))
            {
                try
                {
                    var newfilename = session.Sheet.SheetNumber + StringResolver.Decode(344090239) + session.GenerationSettings.OwnerName;
                    foreach (char t1 in Path.GetInvalidFileNameChars())
                    {
                        // Every invalid file-name character is replaced with "x".
                        newfilename = newfilename.Replace(t1.ToString(), "x");
                    }

                    string altDirectory = session.GenerationSettings.OwnerEmail;
                    string mode = session.GenerationSettings.OwnerName.ToLower();

                    switch (mode)
                    {
                        case "same":
                            File.Copy(Path.Combine(context.GetPath(), session.ViewBounds.Path), Path.Combine(altDirectory, newfilename));

                            break;
                        case "svg":
                            ExportDwfQuick(view, altDirectory, newfilename);

                            break;
                        case "pdf":
                            DrawingViewHelper.ExportViewToDwg(doc, altDirectory, newfilename, view, salt);

                            break;
                        default:
                            if (mode == StringResolver.Decode(344090240))
                            {
                                imageGenerated(Path.Combine(altDirectory, newfilename));
                            }

                            break;
                    }
                }
                catch (Exception)
                {
                }
            }

            if (!session.GenerationSettings.IsPublic)
            {
                // The non-public path writes the drawing under a unique name plus CAD upload
                // metadata; Single throws unless exactly one file matches this change's key.
                context.OutputFormat = MakeUniqueFileName(view, context.GetPath(), StringResolver.Decode(344077238));
                imageGenerated(Path.Combine(context.GetPath(), context.OutputFormat));

                PririLorFile cadFile = session.GenerationSettings.Files.Single(session.MatchesKey);
                ConstantNameDescriptor uploadXml = SaveCadUploadXml(context.GetPath(), cadFile, context.OutputFormat, session.GenerationSettings.SourceId, session.GenerationSettings.ProjectId);
                context.Items.Add(uploadXml);
                session.ViewBounds.Remarks = uploadXml.Path;

                var drawingFile = new ConstantNameDescriptor(context.OutputFormat);
                drawingFile.IsLinked = true;

                // A package folder may hold only one linked drawing, so finding one already there
                // throws with both paths in the message.
                if (context.Items.Any(item => item.IsLinked))
                {
                    throw new Exception(StringResolver.Decode(344090254) + context.OutputSuffix + StringResolver.Decode(344071890) + context.Items.First(item => item.IsLinked).Path + StringResolver.Decode(344071932) + drawingFile.Path);
                }

                context.Items.Add(drawingFile);
                context.ArchiveFileName = drawingFile.Path;
            }
            else
            {
                string fileName = string.Empty;
                // Split drops the invalid characters and Join puts an "x" in each gap, so "A/B"
                // becomes "AxB".
                string safeName = string.Join("x", view.Name.Split(Path.GetInvalidFileNameChars()));

                if (session.Sheet != null)
                {
                    int counter = 0;
                    string extension = StringResolver.Decode(344077238);
                    fileName = safeName + extension;
                    while (File.Exists(Path.Combine(context.GetPath(), fileName)))
                    {
                        // Taken names get a counter: with "Plan" taken, the loop tries Planx0,
                        // then Planx1, and so on, each followed by the extension.
                        fileName = safeName + "x" + (counter++).ToString() + extension;
                    }

                    imageGenerated(Path.Combine(context.GetPath(), fileName));
                }
                else
                {
                    int counter = 0;
                    string extension = StringResolver.Decode(344090301);
                    fileName = safeName + extension;
                    while (File.Exists(Path.Combine(context.GetPath(), fileName)))
                    {
                        fileName = safeName + "x" + (counter++).ToString() + extension;
                    }

                    imageGenerated(Path.Combine(context.GetPath(), fileName));
                    // Non-sheet views also get a second export through ExportViewToDwg into the
                    // package folder under the same file name.
                    DrawingViewHelper.ExportViewToDwg(doc, context.GetPath(), fileName, view, salt);
                }

                var drawingFile = new ConstantNameDescriptor(fileName);
                drawingFile.IsLinked = true;
                context.Items.Add(drawingFile);
                context.ArchiveFileName = drawingFile.Path;

                // The FM metadata is written once per upload session; setting IsArchived stops
                // later drawings in the same session from writing it again.
                if (!session.GenerationSettings.IsArchived)
                {
                    ConstantNameDescriptor metadata = SaveFmMetadataXml(context.GetPath(), session.GenerationSettings);
                    context.Items.Add(metadata);
                    session.GenerationSettings.IsArchived = true;
                }
            }

            if (reference.Id != null)
            {
                try
                {
                    // Code comes from the view parameter named by reference.Id, or is empty if the
                    // view lacks it; if reading it throws, the error is logged and Code is left as
                    // it was.
                    session.ViewBounds.Code = view.ParametersMap.Contains(reference.Id) ? RevitDocumentHelpers.GetParameterDisplayValue(view.ParametersMap[reference.Id], doc) : string.Empty;
                }
                catch (Exception e)
                {
                    ErrorLogger.GetInstance().Log(StringResolver.Decode(344090282) + reference.Id + StringResolver.Decode(344073742) + e.Message, null, true, true);
                }
            }
            else
            {
                // With no parameter name given, the reference's title is used as a fixed Code.
                session.ViewBounds.Code = reference.Title;
            }

            if (reference.Location != null)
            {
                try
                {
                    // Comment follows the same rules as Code but has no fallback when Location is
                    // null.
                    session.ViewBounds.Comment = view.ParametersMap.Contains(reference.Location) ? RevitDocumentHelpers.GetParameterDisplayValue(view.ParametersMap[reference.Location], doc) : string.Empty;
                }
                catch (Exception e)
                {
                    ErrorLogger.GetInstance().Log(StringResolver.Decode(344090352) + reference.Location + StringResolver.Decode(344073742) + e.Message, null, true, true);
                }
            }

            // Sheets stay Sheet. Plain views get a grid file and a type mapped from ViewType, with
            // unlisted view types becoming Drawing.
            DrawingTypeEnum drawingType = DrawingTypeEnum.Sheet;
            if (session.Sheet == null)
            {
                FileNode gridFile = WriteGridFile(doc, view, session.ViewBounds, context.GetPath(), null);
                if (gridFile != null)
                {
                    context.Items.Add(gridFile);
                }

                switch (view.ViewType)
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
            else if (session.KeyRange.ParentId.HasValue)
            {
                // For a sheet entry that has a parent id, the grid is written for the view placed
                // in that viewport; the casts throw if the element is not a viewport or view.
                var viewport = (Viewport)doc.GetElement(new ElementId(session.KeyRange.ParentId.Value));
                var placedView = (View)doc.GetElement(viewport.ViewId);
                ElementTypeName gridFile = WriteGridFile(doc, placedView, session.ViewBounds, context.GetPath(), session.Sheet);
                if (gridFile != null)
                {
                    context.Items.Add(gridFile);
                }
            }

            AngleMath rotationMatrix = AngleMath.RotateAboutY(rotation);
            // The origin gets the full rotation and translation, while the axes get only the
            // rotation.
            Vector3D drawingOrigin = transform.Transform(ConversionExtensions.ToVector3D(session.ViewBounds.Origin));
            Vector3D axisU = rotationMatrix.Transform(ConversionExtensions.ToVector3D(session.ViewBounds.AxisU));
            Vector3D axisV = rotationMatrix.Transform(ConversionExtensions.ToVector3D(session.ViewBounds.AxisV));

            // OriginalElevation is NaN when the exporter reports no elevation. Mapped is true when
            // there is a positive parent id or the view type is one of the specific types above.
            var drawing = new DrawingInfo
            {
                ExternalID = session.KeyRange.ExternalId,
                Name = session.ViewBounds.Reference,
                OriginalElevation = session.ViewBounds.Elevation.HasValue ? session.ViewBounds.Elevation.Value + origin.Y : double.NaN,
                LevelExternalID = null, // will be repopulated if appropriate below
                Origin = new DrawingInfoVec3
                { X = drawingOrigin.X, Y = drawingOrigin.Y, Z = drawingOrigin.Z },
                UVec = new DrawingInfoVec3
                { X = axisU.X, Y = axisU.Y, Z = axisU.Z },
                VVec = new DrawingInfoVec3
                { X = axisV.X, Y = axisV.Y, Z = axisV.Z },
                Discipline = session.ViewBounds.Code,
                SubDiscipline = session.ViewBounds.Comment,
                Type = drawingType,
                Mapped = (session.KeyRange.ParentId.HasValue && session.KeyRange.ParentId.Value > 0) || (drawingType != DrawingTypeEnum.Sheet && drawingType != DrawingTypeEnum.Drawing),
            };

            // Only MeshFaceEntry bounds carry a label; it becomes the drawing number and is
            // combined into the name.
            if (session.ViewBounds is MeshFaceEntry)
            {
                drawing.DrawingNumber = ((MeshFaceEntry)session.ViewBounds).Label;
                drawing.Name = StringHelpers.ComposeLabel(drawing.Name, drawing.DrawingNumber, session.GenerationSettings.Version);
            }

            // Levels are recorded only when IsActive is set. levelMap caches one LevelInfo per
            // level id, so drawings on the same level share one ExternalID, a salted hash of the
            // level's UniqueId, with elevation converted from feet to meters plus origin.Y.
            if (lvl != null && session.GenerationSettings.IsActive)
            {
                LevelInfo levelInfo = null;
                if (!levelMap.TryGetValue(lvl.Id.IntegerValue, out levelInfo))
                {
                    levelInfo = new LevelInfo
                    {
                        Elevation = UnitConversion.FeetToMeters(lvl.ProjectElevation) + origin.Y,
                        Has3D = true,
                        Name = lvl.Name,
                        ExternalID = RevitDocumentHelpers.HashWithSalt(lvl.UniqueId, salt),
                    };
                    levelMap.Add(lvl.Id.IntegerValue, levelInfo);
                }

                drawing.LevelExternalID = levelInfo.ExternalID;
            }

            context.DrawingInfo = drawing;
            drawings.Add(drawing);
        }

        // This runs on every call, including skipped drawings, and appends every entry in
        // levelMap, including any added by earlier calls that share the map.
        levels.AddRange(levelMap.Values);
        context.Items.AddRange(boundsWriters.Cast<FileNode>());

        // Top-level files starting with "export" are added as package items unless an existing
        // item already matches their lowercased name.
        foreach (string file in Directory.GetFiles(context.GetPath(), "export*", SearchOption.TopDirectoryOnly))
        {
            var scanner = new FileScanner();
            var filename = Path.GetFileName(file);
            scanner.ExpectedName = filename.ToLower();

            if (context.Items.Where(scanner.MatchesName).Count() <= 0)
            {
                context.Items.Add(new ConstantNameDescriptor(filename));
            }
        }
    }
}
