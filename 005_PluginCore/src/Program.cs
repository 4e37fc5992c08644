/*
 * Exports a document's sheets, 2D views and 3D view into the files of an upload session. These
 * files are DWFX or DWG drawings with reference labels, grid and level XML, door plan curves, a
 * parameter report, IFC and a 3D model with oriented bounds. ExportCommand drives the run: its
 * UploadOrchestrator overrides call the static helpers of ExportUtilities and add each result to
 * the ExportSession. They keep per-run state in elementFilter and exportProgress, which
 * ExportModelFile creates and the later report and door steps read. GetUniqueFileName numbers each
 * View once in a static registry, so every file made for one view shares a base name.
 * SheetViewports and ViewExportService work out how exported drawings map back to model
 * coordinates, and ParameterReportBuilder turns visible elements and their types into an XML
 * report.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Autodesk.Revit.DB;

/// <summary>
/// Groups the static export helpers with the nested command, report builder and layout types. The
/// helpers share only the file-name registry and the constant export settings declared at the top.
/// </summary>
internal sealed class ExportUtilities
{
    /// <summary>
    /// AddReferenceLabels reads both of these from the same element and consults the fallback only
    /// when the first parameter is absent (null).
    /// </summary>
    private const BuiltInParameter ReferencedElementParameter = (BuiltInParameter)(-1140755);
    private const BuiltInParameter FallbackReferencedElementParameter = (BuiltInParameter)(-1152380);
    /// <summary>
    /// ExportViewDwf starts from ViewPaperFormat and switches to LargeViewPaperFormat for large
    /// outlines. BuildSheetExport always uses SheetPaperFormat, whatever the sheet size.
    /// </summary>
    private const ExportPaperFormat ViewPaperFormat = (ExportPaperFormat)9;
    private const ExportPaperFormat LargeViewPaperFormat = (ExportPaperFormat)10;
    private const ExportPaperFormat SheetPaperFormat = (ExportPaperFormat)0;
    /// <summary>
    /// DwfImageFormat is shared by all three DWF and DWFX option sets in this file. The two DWG
    /// constants are applied only in ExportViewAsDwg.
    /// </summary>
    private const DWFImageFormat DwfImageFormat = (DWFImageFormat)0;
    private const ACADVersion DwgFileVersion = (ACADVersion)16;
    private const ExportUnit DwgTargetUnit = (ExportUnit)3;

    /// <summary>
    /// Next number handed out by GetUniqueFileName. It starts at 1 and only increases for the life
    /// of the process; nothing here resets it.
    /// </summary>
    private static int nextViewId = 1;

    /// <summary>
    /// Maps each View object to its number, so every file reserved for the same view starts with
    /// the same base name. For example, the sheet DWFX, grid XML and package for view 3 all begin
    /// with 3. Entries are added and never removed.
    /// </summary>
    internal static Dictionary<View, int> viewIds = new Dictionary<View, int>();

    /// <summary>
    /// Builds the result one character at a time. It keeps ASCII letters, digits, '.', ',' and '_'
    /// and turns every other character into '-', so "Level 1/A" becomes "Level-1-A". Length is
    /// preserved, accented letters are replaced too, and a null input throws in the foreach.
    /// </summary>
    public static string SanitizeFileName(string strIn)
    {
        string idOut = string.Empty;
        foreach (char Char in strIn)
            idOut += ((Char >= 'a' && Char <= 'z') || (Char >= 'A' && Char <= 'Z') || (Char >= '0' && Char <= '9') || Char == '.' || Char == ',' || Char == '_' ? Char : '-').ToString();
        return idOut;
    }

    /// <summary>
    /// Returns a bare file name without the folder. The name is the view's registry number plus
    /// extension, or, when that file already exists in folder, the number, a separator string and a
    /// counter 0, 1, 2 and so on until no file with that name exists. Only files already on disk
    /// are checked, so two calls made before either file is written return the same name. The
    /// extension is appended as given, so it must carry its own dot.
    /// </summary>
    internal static string GetUniqueFileName(View v, string folder, string extension)
    {
        int id;
        if (!viewIds.TryGetValue(v, out id))
        {
            id = nextViewId++;
            viewIds.Add(v, id);
        }
        string filename = id.ToString();
        int i = 0;
        string candidate = filename;
        while (File.Exists(System.IO.Path.Combine(folder, candidate + extension)))
            candidate = filename + StringTable.cxg(-417504224) + (i++).ToString();
        return candidate + extension;
    }

    /// <summary>
    /// Reserves a name for the sheet and lets SheetViewports.BuildSheetExport write the sheet
    /// export and describe its viewports. It then adds reference labels for every view placed on
    /// the sheet. lvl comes back from BuildSheetExport and is null unless a viewport was chosen and
    /// includeFamilysLevels is true.
    /// </summary>
    private static TexturedMesh ExportSheet(Document doc, byte[] key, string folder, ViewSheet vs, int? vpID, string Name, out Level lvl, bool includeFamilysLevels)
    {
        string FileName = GetUniqueFileName(vs, folder, StringTable.cxg(-417516619));
        TexturedMesh mesh = SheetViewports.BuildSheetExport(doc, folder, FileName, vs, key, vpID, Name, out lvl, includeFamilysLevels);
        AddReferenceLabels(mesh, doc, vs, key);
        return mesh;
    }

    /// <summary>
    /// Same pattern as ExportSheet for a single view written through ExportViewAsDwg. Labels are
    /// added after the export because their positions come from the returned viewport's mapping.
    /// </summary>
    private static SheetViewport ExportViewDwg(Document doc, byte[] key, string folder, View v)
    {
        string FileName = GetUniqueFileName(v, folder, StringTable.cxg(-417517309));
        SheetViewport exported = ViewExportService.ExportViewAsDwg(doc, folder, FileName, v, key);
        AddReferenceLabels(exported, doc, v, key);
        return exported;
    }

    /// <summary>
    /// Exports one non-sheet view as DWFX and marks the result IsFixed. Paper size and orientation
    /// are chosen from the view outline in metres.
    /// </summary>
    private static SheetViewport ExportViewDwf(Document doc, byte[] key, string folder, View v)
    {
        BoundingBoxUV outline;
        string FileName = GetUniqueFileName(v, folder, StringTable.cxg(-417516619));
        DWFXExportOptions dWFExportOptions = new DWFXExportOptions
        {
            CropBoxVisible = false,
            ExportingAreas = true,
            ExportObjectData = false,
            ImageFormat = DwfImageFormat,
            StopOnError = false,
            PaperFormat = ViewPaperFormat
        };
        try
        {
            // Example: an outline of 0.9 m by 0.5 m has a larger side of 0.9, which is above 0.84,
            // so LargeViewPaperFormat is used, and the layout is landscape because U exceeds V.
            // Any exception while reading the outline leaves the default paper format and
            // orientation; the export itself still runs.
            outline = UnitConverter.FeetToMetres(v.Outline);
            UV diff = outline.Max - outline.Min;
            if (Math.Max(diff.U, diff.V) > 0.84)
                dWFExportOptions.PaperFormat = LargeViewPaperFormat;
            dWFExportOptions.PortraitLayout = Math.Abs(diff.U) < Math.Abs(diff.V);
        }
        catch
        { }
        SheetViewport exported = ViewExportService.ExportViewToFile(doc, folder, FileName, v, key, dWFExportOptions);
        exported.IsFixed = true;
        AddReferenceLabels(exported, doc, v, key);
        return exported;
    }

    /// <summary>
    /// Writes a plain DWF of the view into a folder outside the work directory, for the optional
    /// copy made in ExportDrawing. The viewport description returned by ExportViewToFile is
    /// discarded; only the file on disk is used.
    /// </summary>
    private static void ExportDwfCopy(View v, string folder, string fileName)
    {
        DWFExportOptions dWFExportOptions = new DWFExportOptions
        {
            CropBoxVisible = false,
            ExportingAreas = true,
            ExportObjectData = false,
            ImageFormat = DwfImageFormat,
            StopOnError = false,
            PaperFormat = ViewPaperFormat
        };
        ViewExportService.ExportViewToFile(v.Document, folder, fileName, v, new byte[8], dWFExportOptions);
    }

    /// <summary>
    /// Writes an XML file with one element per straight grid collected in view. Each element holds
    /// the grid name, passed through TextSanitizer, and both end points mapped into the exported
    /// drawing's UV space with exported.ToViewportUV. The name is reserved against sheet when one
    /// is given, otherwise against view, so grid files for a sheet share the sheet's number. Curved
    /// grids are skipped, and the item is returned even when no grid was written.
    /// </summary>
    private static NamedDisplayItem ExportGridXml(Document doc, View view, SheetViewport exported, string folder, View sheet)
    {
        string fileName = GetUniqueFileName(sheet ?? view, folder, StringTable.cxg(-417516663));
        NamedDisplayItem item = new NamedDisplayItem(fileName);
        XDocument xdoc = new XDocument();
        XElement root = new XElement(StringTable.cxg(-417516647));
        xdoc.Add(root);

        foreach (Grid grid in new FilteredElementCollector(doc, view.Id).OfClass(typeof(Grid)).OfType<Grid>())
        {
            if (!grid.IsCurved)
            {
                XYZ pt1 = grid.Curve.GetEndPoint(0);
                XYZ pt2 = grid.Curve.GetEndPoint(1);

                Double2 realPt1 = exported.ToViewportUV(new Point3D(pt1.X, pt1.Y, pt1.Z));
                Double2 realPt2 = exported.ToViewportUV(new Point3D(pt2.X, pt2.Y, pt2.Z));
                // Each point is written as X, a separator string and Y, both with invariant
                // culture, so the decimal mark does not depend on the user's locale.
                string insert1 = realPt1.X.ToString(StringTable.cxg(-417516654), CultureInfo.InvariantCulture) + StringTable.cxg(-417500752) + realPt1.Y.ToString(StringTable.cxg(-417516654), CultureInfo.InvariantCulture);
                string insert2 = realPt2.X.ToString(StringTable.cxg(-417516654), CultureInfo.InvariantCulture) + StringTable.cxg(-417500752) + realPt2.Y.ToString(StringTable.cxg(-417516654), CultureInfo.InvariantCulture);

                XElement boundary = new XElement(StringTable.cxg(-417516570));
                root.Add(boundary);

                boundary.SetAttributeValue(StringTable.cxg(-417504612), TextSanitizer.ApplyReplacements(grid.Name, StringTable.cxg(-417501159)));
                boundary.SetAttributeValue(StringTable.cxg(-417516549), insert1);
                boundary.SetAttributeValue(StringTable.cxg(-417516593), insert2);
            }
        }
        xdoc.Save(System.IO.Path.Combine(folder, fileName));
        return item;
    }

    /// <summary>
    /// For a sheet, labels every view placed on it, using each placed view both as the element
    /// source and as the geometry view. For any other view, that view alone is labelled. The
    /// name-to-view map is filled first; when two views share a name, the later one overwrites the
    /// earlier.
    /// </summary>
    private static void AddReferenceLabels(SheetViewport exported, Document doc, View view, byte[] key)
    {
        Dictionary<string, View> viewsByName = new Dictionary<string, View>();
        FilteredElementCollector collector = new FilteredElementCollector(doc);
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
                Viewport viewport = doc.GetElement(viewportId) as Viewport;
                View placedView = doc.GetElement(viewport.ViewId) as View;
                if (placedView != null)
                    AddReferenceLabels(exported, doc, viewsByName, placedView, placedView, key);
            }
        }
        else
        {
            AddReferenceLabels(exported, doc, viewsByName, view, view, key);
        }
    }

    /// <summary>
    /// Scans the elements in view and turns each one that points at another element, through either
    /// reference parameter, into a label. Only elements whose runtime type is exactly Element are
    /// considered, so every subclass (walls, family instances and so on) is skipped. Elements with
    /// no bounding box in geometryView or whose reference does not resolve are skipped as well.
    /// </summary>
    private static void AddReferenceLabels(SheetViewport exported, Document doc, Dictionary<string, View> viewsByName, View view, View geometryView, byte[] key)
    {
        try
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc, view.Id);
            Options options = new Options();
            options.ComputeReferences = true;
            options.IncludeNonVisibleObjects = true;
            options.View = geometryView;
            foreach (Element element in collector)
            {
                if (element.GetType() != typeof(Element))
                    continue;
                Parameter parameter = element.get_Parameter(ReferencedElementParameter);
                if (parameter == null)
                    parameter = element.get_Parameter(FallbackReferencedElementParameter);
                if (parameter == null)
                    continue;
                Element referenced = doc.GetElement(parameter.AsElementId());
                if (referenced == null)
                    continue;
                BoundingBoxXYZ box = element.get_BoundingBox(geometryView);
                if (box == null)
                    continue;
                // Position is the bounding box centre; for example, Min (0,0,0) and Max (2,4,0)
                // give (1,2,0), which is first mapped with exported.ToViewportUV. When exported is
                // a TexturedMesh with a face whose Id equals geometryView's UniqueId, mesh.ToUv on
                // that face replaces the first mapping. This places labels inside the matching
                // viewport on a sheet.
                XYZ center = (box.Min + box.Max) * 0.5;
                Point3D point = new Point3D(center.X, center.Y, center.Z);
                Double2 position = exported.ToViewportUV(point);
                TexturedMesh mesh = exported as TexturedMesh;
                if (mesh != null && mesh.Faces != null)
                {
                    TexturedMesh.MeshFace face = mesh.Faces.FirstOrDefault(f => f.Id == geometryView.UniqueId);
                    if (face != null)
                        position = mesh.ToUv(point, face);
                }
                SheetViewport.LabelEntry label = new SheetViewport.LabelEntry();
                // The caption carries the referenced element's UniqueId, not the id of the element
                // that holds the reference.
                label.Caption = referenced.UniqueId;
                label.PositionX = position.X;
                label.PositionY = position.Y;
                label.Detail = StringTable.cxg(-417516607);
                exported.Labels.Add(label);
            }
        }
        catch (Exception ex)
        {
            // The try wraps the whole loop, so the first failing element ends labelling for this
            // view. Labels already added are kept, and the message is logged together with the
            // view name.
            AppLogger.GetInstance().Log(string.Concat(StringTable.cxg(-417516585), view.Name, StringTable.cxg(-417503036), ex.Message), null, true, true);
        }
    }

    /// <summary>
    /// Writes one XML file describing the plan symbol of each visible door in view. Each entry
    /// holds the door's id from idMap, its UniqueId, its bottom and top heights, and its line and
    /// arc segments taken from a floor plan on the door's level. Doors without an id, without such
    /// a plan or without bound curves, or whose geometry read throws, are skipped without counting.
    /// Errors after the curves were found increment failures. Returns null and writes nothing when
    /// no door produced an entry.
    /// </summary>
    public static NamedItem ExportFixtureCurves(Document doc, string folder, ElementIdMap idMap, View view, Point3D offset, out int failures)
    {
        failures = 0;
        IEnumerable<FamilyInstance> doors = new FilteredElementCollector(doc, view.Id).OfCategory(BuiltInCategory.OST_Doors).WhereElementIsNotElementType().ToElements().OfType<FamilyInstance>();
        List<FamilyInstance> visibleDoors = doors.Where(instance => !instance.Invisible).ToList();
        XElement items = new XElement(StringTable.cxg(-417505481));
        // Floor plans are fetched once, then searched per door by comparing GenLevel id with the
        // door's LevelId; the first match wins.
        List<View> floorPlans = Encryptor.hia(doc, ViewType.FloorPlan);
        foreach (FamilyInstance door in visibleDoors)
        {
            try
            {
                int id;
                if (!idMap.TryGetId(door, out id, false))
                    continue;
                CurveSet curveSet = null;
                try
                {
                    View plan = floorPlans.Where(candidate => candidate.GenLevel.Id.IntegerValue == door.LevelId.IntegerValue).FirstOrDefault();
                    if (plan == null)
                        continue;
                    Options options = new Options();
                    options.IncludeNonVisibleObjects = false;
                    options.ComputeReferences = false;
                    options.View = plan;
                    GeometryElement geometry = door.get_Geometry(options);
                    List<Curve> curves = new List<Curve>();
                    // Only curves inside GeometryInstance symbol geometry are collected, still in
                    // the family's own coordinates. The door transform is applied later in
                    // ToSegment and ToArcData, and unbound curves are dropped here.
                    foreach (GeometryObject geometryObject in geometry)
                        if (geometryObject is GeometryInstance)
                            curves.AddRange((geometryObject as GeometryInstance).SymbolGeometry.Where(g => g is Curve && ((Curve)g).IsBound).Select(g => (Curve)g).ToList());
                    if (curves.Count() < 1)
                        continue;
                    curveSet = new CurveSet();
                    curveSet.curves = curves;
                }
                catch
                {
                    continue;
                }
                if (curveSet == null)
                    continue;

                BoundingBoxXYZ box = door.get_BoundingBox(null);
                XElement item = new XElement(StringTable.cxg(-417516715));
                item.Add(new XAttribute(StringTable.cxg(-417505506), id));
                item.Add(new XAttribute(StringTable.cxg(-417505666), door.UniqueId));
                // Bottom height is the bounding box Min.Z converted to metres minus offset.Y; for
                // example, 10 ft (3.048 m) with offset.Y = 1 gives 2.048. Top height uses Max.Z
                // the same way, so offset.Y acts as the vertical shift.
                double z = UnitConverter.FeetToMetres(box.Min.Z) - offset.Y;
                item.Add(new XAttribute(StringTable.cxg(-417516370), z.ToString(StringTable.cxg(-417516654), UnitConverter.InvariantNumberFormat)));
                z = UnitConverter.FeetToMetres(box.Max.Z) - offset.Y;
                item.Add(new XAttribute(StringTable.cxg(-417516354), z.ToString(StringTable.cxg(-417516654), UnitConverter.InvariantNumberFormat)));
                Transform transform = door.GetTransform();
                // The plan shift takes offset.Z as x and offset.X as y. It is added to each
                // transformed point before the axis swap in the converters.
                Double2 planOffset = new Double2(offset.Z, offset.X);
                XElement segments = new XElement(StringTable.cxg(-417516402));
                foreach (Curve curve in curveSet.curves)
                {
                    // Curves that are neither Line nor Arc are left out of the segment list.
                    Line line = curve as Line;
                    if (line == null)
                    {
                        Arc arc = curve as Arc;
                        if (arc != null)
                            segments.Add(ToArcData(arc, transform, planOffset).ToXml(false));
                        continue;
                    }
                    segments.Add(ToSegment(line, transform, planOffset).ToXml(false));
                }
                item.Add(segments);
                items.Add(item);
            }
            catch
            {
                failures = failures + 1;
            }
        }
        if (!items.Elements().Any())
            return null;
        XDocument xdoc = new XDocument();
        XElement root = new XElement(StringTable.cxg(-417516386));
        root.SetAttributeValue(StringTable.cxg(-417516397), StringTable.cxg(-417505957));
        root.SetAttributeValue(StringTable.cxg(-417506032), StringTable.cxg(-417516319));
        xdoc.Add(root);
        root.Add(items);
        string fileName = StringTable.cxg(-417516299);
        xdoc.Save(System.IO.Path.Combine(folder, fileName));
        return new NamedItem(fileName);
    }

    /// <summary>
    /// Converts an arc into the door's placed position in metres and into the output's plan axes.
    /// When the arc normal points down (Z &lt; 0), start and end are swapped, so stored arcs are
    /// ordered as for an upward normal. The centre is transformed and shifted exactly like the end
    /// points.
    /// </summary>
    private static ArcCurveData ToArcData(Arc arc, Transform transform, Double2 offset)
    {
        XYZ center = arc.Center;
        XYZ start = arc.GetEndPoint(0);
        XYZ end = arc.GetEndPoint(1);
        if (arc.Normal.Z < 0d)
        {
            XYZ swap = end;
            end = start;
            start = swap;
        }
        start = UnitConverter.FeetToMetres(transform.OfPoint(start));
        end = UnitConverter.FeetToMetres(transform.OfPoint(end));
        center = UnitConverter.FeetToMetres(transform.OfPoint(center));
        Double2 centerPoint = new Double2(center.X, center.Y) + offset;
        Double2 startPoint = new Double2(start.X, start.Y) + offset;
        Double2 endPoint = new Double2(end.X, end.Y) + offset;
        // Each shifted point (x, y) is stored as (y, -x); for example, (2, 3) becomes (3, -2).
        // ToSegment applies the same mapping.
        return new ArcCurveData(new Double2(startPoint.Y, -startPoint.X), new Double2(endPoint.Y, -endPoint.X), new Double2(centerPoint.Y, -centerPoint.X), 0, 0, (uint?)null);
    }

    /// <summary>
    /// Line counterpart of ToArcData: both end points pass through the door transform, conversion
    /// to metres, the plan shift and the (x, y) to (y, -x) swap.
    /// </summary>
    private static SegmentRecord ToSegment(Line line, Transform transform, Double2 offset)
    {
        XYZ start = line.GetEndPoint(0);
        XYZ end = line.GetEndPoint(1);
        start = UnitConverter.FeetToMetres(transform.OfPoint(start));
        end = UnitConverter.FeetToMetres(transform.OfPoint(end));
        Double2 startPoint = new Double2(start.X, start.Y) + offset;
        Double2 endPoint = new Double2(end.X, end.Y) + offset;
        return new SegmentRecord(new Double2(startPoint.Y, -startPoint.X), new Double2(endPoint.Y, -endPoint.X), 0, 0, (uint?)null);
    }

    /// <summary>
    /// Writes one XML file with grid lines for the document's lowest level and a bare entry for its
    /// top level. It uses every grid and level in the document, regardless of view. Returns null
    /// and writes nothing when there are no grids or no levels.
    /// </summary>
    private static PlainItem ExportGridLevels(Document doc, string folder, byte[] key, Point3D offset)
    {
        IEnumerable<Grid> grids = new FilteredElementCollector(doc).OfClass(typeof(Grid)).Cast<Grid>();
        // Grouping by name lets BuildGridLevels leave out grids whose name is shared with another
        // grid.
        List<IGrouping<string, Grid>> gridGroups = grids.GroupBy(grid => grid.Name).ToList();
        IEnumerable<Level> levels = new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>();
        // Levels are sorted by elevation so the first item is the lowest and the last is the
        // highest.
        IList<Level> orderedLevels = levels.OrderBy(level => level.Elevation).ToList();
        if (!gridGroups.Any() || !orderedLevels.Any())
            return null;
        string fileName = StringTable.cxg(-417516790);
        PlainItem item = new PlainItem(fileName);
        XElement content = BuildGridLevels(doc, gridGroups, orderedLevels, key, offset);
        XDocument xdoc = new XDocument();
        XElement root = new XElement(StringTable.cxg(-417516779));
        xdoc.Add(root);
        root.Add(content);
        xdoc.Save(System.IO.Path.Combine(folder, fileName));
        return item;
    }

    /// <summary>
    /// Grid lines are attached only to the lowest level's element. The highest level is appended as
    /// a bare element, and only when its UniqueId differs from the lowest. Groups holding more than
    /// one grid and curved grids are left out.
    /// </summary>
    private static XElement BuildGridLevels(Document doc, IEnumerable<IGrouping<string, Grid>> gridGroups, IList<Level> levels, byte[] key, Point3D offset)
    {
        XElement result = new XElement(StringTable.cxg(-417516694));
        Level lowest = levels.FirstOrDefault();
        if (lowest == null)
            return null;
        XElement lowestElement = BuildLevelElement(key, lowest, 0);
        foreach (IGrouping<string, Grid> group in gridGroups)
        {
            if (group.Count() > 1)
                continue;
            Grid grid = group.FirstOrDefault();
            if (grid != null && !grid.IsCurved)
            {
                XYZ pt1 = UnitConverter.FeetToMetres(grid.Curve.GetEndPoint(0));
                XYZ pt2 = UnitConverter.FeetToMetres(grid.Curve.GetEndPoint(1));
                // (x, y) in metres becomes (-(x + offset.Z), y + offset.X) and is then written Y
                // first, then X. With a zero offset, end point (2, 5) becomes (-2, 5) and is
                // written as 5, a separator, then -2. Z is kept but not written.
                pt1 = new XYZ(-(pt1.X + offset.Z), pt1.Y + offset.X, pt1.Z);
                pt2 = new XYZ(-(pt2.X + offset.Z), pt2.Y + offset.X, pt2.Z);
                string insert1 = pt1.Y.ToString(StringTable.cxg(-417516654), CultureInfo.InvariantCulture) + StringTable.cxg(-417500752) + pt1.X.ToString(StringTable.cxg(-417516654), CultureInfo.InvariantCulture);
                string insert2 = pt2.Y.ToString(StringTable.cxg(-417516654), CultureInfo.InvariantCulture) + StringTable.cxg(-417500752) + pt2.X.ToString(StringTable.cxg(-417516654), CultureInfo.InvariantCulture);
                XElement boundary = new XElement(StringTable.cxg(-417516570));
                lowestElement.Add(boundary);
                boundary.SetAttributeValue(StringTable.cxg(-417504612), TextSanitizer.ApplyReplacements(grid.Name, StringTable.cxg(-417501159)));
                boundary.SetAttributeValue(StringTable.cxg(-417516549), insert1);
                boundary.SetAttributeValue(StringTable.cxg(-417516593), insert2);
            }
        }
        result.Add(lowestElement);
        Level highest = levels.LastOrDefault();
        if (highest != null && highest.UniqueId != lowest.UniqueId)
        {
            XElement highestElement = BuildLevelElement(key, highest, 0);
            result.Add(highestElement);
        }
        return result;
    }

    /// <summary>
    /// The level element carries the level's UniqueId passed through Encryptor.hix with key, plus
    /// its elevation in metres formatted with invariant culture.
    /// </summary>
    private static XElement BuildLevelElement(byte[] key, Level level, byte depth)
    {
        XElement element = new XElement(StringTable.cxg(-417516647));
        string levelId = Encryptor.hix(level.UniqueId, key);
        element.Add(new XAttribute(StringTable.cxg(-417505666), levelId));
        double elevation = UnitConverter.FeetToMetres(level.Elevation);
        string elevationText = elevation.ToString(StringTable.cxg(-417516654), CultureInfo.InvariantCulture);
        element.Add(new XAttribute(StringTable.cxg(-417505552), elevationText));
        return element;
    }

    /// <summary>
    /// Builds the report for the elements visible in view with a fresh ParameterReportBuilder and
    /// saves it in folder under a fixed name. The returned item refers to that same name. A null
    /// faceCache means no face signatures are added.
    /// </summary>
    public static ParameterReportItem ExportParameterReport(Document doc, byte[] key, string folder, ElementIdMap idMap, View view, FaceSignatureCache faceCache)
    {
        string path = System.IO.Path.Combine(folder, StringTable.cxg(-417516722));
        ParameterReportBuilder builder = new ParameterReportBuilder(doc, faceCache);
        builder.BuildReport(idMap, view, key, doc).Save(path);
        return new ParameterReportItem(StringTable.cxg(-417516722));
    }

    /// <summary>
    /// Returns the family name, a separator and the element name. Only the element name is returned
    /// when the two are equal or the family name is empty. When the element lacks the family
    /// parameter, the null dereference throws and is caught, which also gives the element name.
    /// </summary>
    private static string GetFamilyAndTypeName(Element element)
    {
        string familyName;
        string result;
        try
        {
            familyName = element.get_Parameter(BuiltInParameter.ELEM_FAMILY_PARAM).AsValueString();
            if (element.Name.Equals(familyName) || string.IsNullOrEmpty(familyName))
                result = element.Name;
            else
                result = string.Concat(familyName, StringTable.cxg(-417503036), element.Name);
        }
        catch (Exception)
        {
            result = element.Name;
        }
        return result;
    }

    /// <summary>
    /// Thin wrapper around BuildingExportService.gpl. The request object collects every result, so
    /// each out value is read back from it only after the gpl call has run.
    /// </summary>
    private static GeometryExportItem ExportBuilding(Document doc, byte[] key, string folder, string modelName, Dictionary<int, string> levelNames, string settings, out double height, out string log, out int pageCount, out int revision, XYZ rebase)
    {
        BuildingExportService.BuildingExportRequest request = new BuildingExportService.BuildingExportRequest(folder, StringTable.cxg(-417516674), key, modelName, levelNames, settings);
        BuildingExportService.gpl(doc, request, rebase);
        height = request.__n350e6e14f6392a0d3a1f6eb6();
        log = request.__nf834431a85ac49e0b7148eb6();
        pageCount = request.gqp;
        revision = request.gqz();
        return request.grd();
    }

    /// <summary>
    /// Adapts an element to XmlNodeBuilder for the parameter report. Each override supplies one
    /// piece of the row, and the generated XML gains the element's type id and sort order.
    /// </summary>
    public sealed class ElementRow : XmlNodeBuilder<Element>
    {
        private readonly ElementIdMap idMap;

        public ElementRow(Element element, ElementIdMap idMap) : base(element)
        {
            this.idMap = idMap;
        }

        protected override string __n74c2dac1d867832fafd381bf()
        {
            // Control characters U+001F and U+001D are replaced with spaces before Encryptor.him,
            // so those codes cannot reach the output through a family or type name.
            return Encryptor.him(GetFamilyAndTypeName(GetSource()).Replace('\u001F', ' ').Replace('\u001D', ' '));
        }

        /// <summary>
        /// Sort order is the element id's integer value; the node XML also repeats it as an
        /// attribute.
        /// </summary>
        protected override int GetSortOrder()
        {
            return GetSource().Id.IntegerValue;
        }

        protected override string __ndc508e4a8f30c633d55babeb()
        {
            return GetSource().Category.Name;
        }

        protected override string __ndac0e00b78052cfbb527419f()
        {
            return GetSource().UniqueId;
        }

        /// <summary>
        /// Weight is whatever idMap.GetOrAssignId returns for the source element.
        /// </summary>
        protected override int GetWeight()
        {
            return idMap.GetOrAssignId(GetSource(), false);
        }

        public override XElement __n32f78b44073ea4a7cafc0ca3()
        {
            XElement element = base.__n32f78b44073ea4a7cafc0ca3();
            element.Add(new XAttribute(StringTable.cxg(-417505430), GetSource().GetTypeId().IntegerValue));
            element.Add(new XAttribute(StringTable.cxg(-417505520), GetSortOrder()));
            return element;
        }
    }

    /// <summary>
    /// Drives one upload for a document through the UploadOrchestrator hooks. ExportModelFile
    /// writes the 3D model and creates elementFilter and exportProgress. ReportFileProgress,
    /// RecordFileError and FinishFileUpload add the parameter, door and grid files, and each of
    /// them acts only when an ImageFile is already in the session. ExportDrawingFile and
    /// PrepareDrawingFile handle sheets and 2D views, reaching the document through GetDocument.
    /// </summary>
    public sealed class ExportCommand : UploadOrchestrator
    {
        private Document document;
        private Thread ownerThread;
        /// <summary>
        /// Replaced in ExportModelFile and null until then. ReportFileProgress and RecordFileError
        /// pass it on as the element id map.
        /// </summary>
        public ElementIdMap elementFilter;
        /// <summary>
        /// Also created in ExportModelFile with the rebase point and handed to the 3D exporter. The
        /// parameter report later uses it as its face cache.
        /// </summary>
        public FaceSignatureCache exportProgress;

        public ExportCommand(PluginCore.RPC.CADServiceCommandsCADProgramEnum program, string name, string folder, Document doc, string extra = null) : base(program, name, folder, extra)
        {
            BindDocument(doc);
        }

        /// <summary>
        /// Records the calling thread as owner together with the document. Calling it again rebinds
        /// both.
        /// </summary>
        public void BindDocument(Document doc)
        {
            ownerThread = Thread.CurrentThread;
            document = doc;
        }

        /// <summary>
        /// A call from any thread other than the owner throws InvalidOperationException instead of
        /// returning the document.
        /// </summary>
        public Document GetDocument()
        {
            if (Thread.CurrentThread != ownerThread)
                throw new InvalidOperationException(StringTable.cxg(-417508736));
            return document;
        }

        /// <summary>
        /// Each progress report regenerates the document.
        /// </summary>
        public override void ShowProgress()
        {
            GetDocument().Regenerate();
        }

        /// <summary>
        /// Adds the parameter report for the request's 3D view once the model file exists. A
        /// missing view id, or an id that is not a View3D, returns without adding anything.
        /// </summary>
        public override void ReportFileProgress(ExportSession session, ExportRequest request)
        {
            if (session.ExportFiles.Exists(file => file is ImageFile))
            {
                ExportRequestModel model = (ExportRequestModel)request;
                byte[] key = request.dfd();
                int? viewId = model.dtf();
                View3D view;
                if (!viewId.HasValue)
                {
                    view = null;
                }
                else
                {
                    Document doc = GetDocument();
                    viewId = model.dtf();
                    view = doc.GetElement(new ElementId(viewId.Value)) as View3D;
                }
                if (view == null)
                    return;
                AppLogger.GetInstance().Log(StringTable.cxg(-417511405), null, false, true);
                ExportFile report = ExportParameterReport(GetDocument(), key, session.WorkDirectory, elementFilter, view, exportProgress);
                session.ExportFiles.Add(report);
            }
        }

        /// <summary>
        /// Adds grid XML for the drawing being exported, using the first SheetViewport already in
        /// the session for the coordinate mapping. A plain view exports its own grids. A sheet
        /// exports the grids of the view in its active viewport, and only when ActiveViewPortID is
        /// set. A missing or unparsable ViewID becomes id 0.
        /// </summary>
        public override void PrepareDrawingFile(ExportSession session, ExportRequest request, PluginCore.Upload.RPC.Models.PluginWeb_File file)
        {
            int viewId;
            int.TryParse(file?.ViewID, out viewId);
            View view = GetDocument().GetElement(new ElementId(viewId)) as View;
            ViewSheet sheet = view as ViewSheet;
            SheetViewport exported = session.ExportFiles.FirstOrDefault(f => f is SheetViewport) as SheetViewport;
            if (exported == null)
                return;
            if (sheet == null)
            {
                ExportFile gridFile = ExportGridXml(GetDocument(), view, exported, session.WorkDirectory, null);
                if (gridFile != null)
                {
                    session.ExportFiles.Add(gridFile);
                    return;
                }
            }
            else if (file.ActiveViewPortID.HasValue)
            {
                // The direct casts raise an exception to the caller if the id names no Viewport or
                // the viewport's ViewId names no View.
                Viewport viewport = (Viewport)GetDocument().GetElement(new ElementId(file.ActiveViewPortID.Value));
                View placedView = (View)GetDocument().GetElement(viewport.ViewId);
                NamedDisplayItem gridFile = ExportGridXml(GetDocument(), placedView, exported, session.WorkDirectory, sheet);
                if (gridFile != null)
                    session.ExportFiles.Add(gridFile);
            }
        }

        /// <summary>
        /// Adds the grid-and-level XML when a 3D view is set and the model file exists. The key
        /// here is the UTF-8 bytes of oxg.pax.ExternalID, not request.dfd(). Any exception is
        /// logged instead of thrown.
        /// </summary>
        public override void FinishFileUpload(ExportSession session, ExportRequest request)
        {
            try
            {
                ExportRequestModel model = (ExportRequestModel)request;
                int? viewId = model.dtf();
                View3D view;
                if (!viewId.HasValue)
                {
                    view = null;
                }
                else
                {
                    Document doc = GetDocument();
                    viewId = model.dtf();
                    view = doc.GetElement(new ElementId(viewId.Value)) as View3D;
                }
                if (view == null)
                    return;
                if (session.ExportFiles.Exists(file => file is ImageFile))
                {
                    AppLogger.GetInstance().Log(StringTable.cxg(-417511308), null, false, true);
                    byte[] key = Encoding.UTF8.GetBytes(model.oxg.pax.ExternalID);
                    PlainItem grids = ExportGridLevels(GetDocument(), session.WorkDirectory, key, model.oxg.pbb);
                    if (grids != null)
                        session.ExportFiles.Add(grids);
                }
            }
            catch (Exception ex)
            {
                AppLogger.GetInstance().Log(ex.Message, null, true, true);
            }
        }

        /// <summary>
        /// Exports door plan curves for the request's 3D view once the model file exists. Doors
        /// without an id in elementFilter are left out, and the number of failed doors is logged.
        /// </summary>
        public override void RecordFileError(ExportSession session, ExportRequest request)
        {
            if (session.ExportFiles.Exists(file => file is ImageFile))
            {
                ExportRequestModel model = (ExportRequestModel)request;
                int? viewId = model.dtf();
                View3D view;
                if (!viewId.HasValue)
                {
                    view = null;
                }
                else
                {
                    Document doc = GetDocument();
                    viewId = model.dtf();
                    view = doc.GetElement(new ElementId(viewId.Value)) as View3D;
                }
                if (view == null)
                    return;
                int failures;
                ExportFile doors = ExportFixtureCurves(GetDocument(), session.WorkDirectory, elementFilter, view, model.oxg.pbb, out failures);
                if (failures > 0)
                    AppLogger.GetInstance().Log(StringTable.cxg(-417511807) + failures.ToString() + StringTable.cxg(-417511358), null, false, true);
                if (doors != null)
                    session.ExportFiles.Add(doors);
            }
        }

        /// <summary>
        /// Runs the building export only when oxg.hgt() is false and oxg.hgm() is true, rebased by
        /// oxg.pbb. Its log text is appended to uploadContext.ccx, and its page count and revision
        /// are copied into the session.
        /// </summary>
        public override void BeginFileUpload(ExportSession session, ExportRequest request)
        {
            ExportRequestModel model = (ExportRequestModel)request;
            if (!model.oxg.hgt())
            {
                if (model.oxg.hgm())
                {
                    byte[] key = request.dfd();
                    XYZ rebase = new XYZ(model.oxg.pbb.X, model.oxg.pbb.Y, model.oxg.pbb.Z);
                    AppLogger.GetInstance().Log(StringTable.cxg(-417512122), null, false, true);
                    double height;
                    string log;
                    int pageCount, revision;
                    GeometryExportItem building = ExportBuilding(GetDocument(), key, session.WorkDirectory, model.dtl(), request.dfa(), model.dtn(), out height, out log, out pageCount, out revision, rebase);
                    session.ExportFiles.Add(building);
                    uploadContext.ccx += log;
                    session.PageCount = pageCount;
                    session.Revision = revision;
                }
            }
        }

        /// <summary>
        /// Exports one sheet or 2D view. A failure result is returned only when the file's
        /// ExternalID is missing from request.oxi; every other path returns null, with the outcome
        /// carried in the session and uploadContext. When ExportDrawing recorded the file in
        /// uploadContext.cct, or its hash equals the stored hash in ccu, the session link fields
        /// are left as they were.
        /// </summary>
        public override PluginCore.Upload.RPC.Models.PluginWeb_ExportResult ExportDrawingFile(ExportSession session, ExportRequest request, PluginCore.Upload.RPC.Models.PluginWeb_File file)
        {
            byte[] key = request.dfd();
            int viewId;
            int.TryParse(file?.ViewID, out viewId);
            GetDocument().GetElement(new ElementId(viewId));
            TripleKey keys = request.dfb();
            string hash = string.Empty;
            if (!request.oxi.Exists(cadFile => cadFile.ExternalID == file.ExternalID))
                return PluginCore.Upload.RPC.Models.PluginWeb_ExportResult.Failed(PluginCore.Upload.RPC.Models.ExportStatus.FAILED, Localizer.dbp(StringTable.cxg(-417510767)), uploadContext.ccx, false, string.Empty);
            ExportDrawing(file, session, request, keys, key, request.oxg.paz, request.oxg.pba, request.ddp, ref hash);
            if (uploadContext.cct.ContainsKey(file.Guid))
                return null;
            if (uploadContext.ccu.ContainsKey(file.ExternalID) && uploadContext.ccu[file.ExternalID] == hash)
                return null;
            session.LinkKey = file.Guid;
            session.Remark = null;
            // Remark holds the active viewport's UniqueId only for a positive id; otherwise it
            // stays null.
            if (file.ActiveViewPortID.HasValue)
            {
                if (file.ActiveViewPortID.Value > 0)
                    session.Remark = GetDocument().GetElement(new ElementId(file.ActiveViewPortID.Value)).UniqueId;
            }
            session.Note = hash;
            return null;
        }

        /// <summary>
        /// Exports the 3D view to IFC with the configuration named configName, chosen as the first
        /// exact name match among the built-in and saved configurations. Throws when the view is
        /// not a View3D or no configuration has that name. includeSiteElevation is assigned before
        /// the export starts.
        /// </summary>
        public bool ExportIfc(string folder, string fileName, string configName, int? viewId, string viewName, out bool includeSiteElevation)
        {
            bool exported = false;
            AppLogger.GetInstance().Log(StringTable.cxg(-417467446) + viewName, null, false, false);
            View3D view = viewId.HasValue ? GetDocument().GetElement(new ElementId(viewId.Value)) as View3D : null;
            if (view == null)
                throw new Exception(StringTable.cxg(-417467615) + viewName + StringTable.cxg(-417467645));

            BIM.IFC.Export.UI.IFCExportConfigurationsMap configMap = new BIM.IFC.Export.UI.IFCExportConfigurationsMap();
            configMap.AddBuiltInConfigurations();
            configMap.AddSavedConfigurations();

            BIM.IFC.Export.UI.IFCExportConfiguration configuration = configMap.Values.FirstOrDefault(candidate => candidate.Name == configName);
            if (configuration == null)
                throw new Exception(StringTable.cxg(-417467630) + configName + StringTable.cxg(-417467223));

            // ActiveViewId is set before UpdateOptions is called with the same view id, so both
            // refer to this view.
            configuration.ActiveViewId = view.Id.IntegerValue;
            IFCExportOptions options = new IFCExportOptions();
            configuration.UpdateOptions(options, view.Id);
            includeSiteElevation = configuration.IncludeSiteElevation;
            try
            {
                exported = GetDocument().Export(folder, fileName, options);
            }
            catch (Autodesk.Revit.Exceptions.FileArgumentNotFoundException ex)
            {
                AppLogger.GetInstance().Log(StringTable.cxg(-417467163), ex, true, false);
                throw;
            }
            catch (Autodesk.Revit.Exceptions.InvalidPathArgumentException ex)
            {
                AppLogger.GetInstance().Log(StringTable.cxg(-417467352), ex, true, false);
                throw;
            }
            catch (Autodesk.Revit.Exceptions.ModificationForbiddenException ex)
            {
                AppLogger.GetInstance().Log(StringTable.cxg(-417467381), ex, true, false);
                throw;
            }
            catch (Autodesk.Revit.Exceptions.OptionalFunctionalityNotAvailableException ex)
            {
                AppLogger.GetInstance().Log(StringTable.cxg(-417467296), ex, true, false);
                throw;
            }
            catch (Exception ex)
            {
                AppLogger.GetInstance().Log(StringTable.cxg(-417466970), ex, true, false);
                throw;
            }
            return exported;
        }

        /// <summary>
        /// Exports the request's 3D view as IFC into the work directory and registers it as the
        /// session's flagged file. A missing view returns null with no changes, a false result from
        /// ExportIfc returns a failure, and an already flagged file in the session throws.
        /// session.IsLocked receives the configuration's site elevation setting.
        /// </summary>
        public PluginCore.Upload.RPC.Models.PluginWeb_ExportResult ExportPlanView(ExportSession session, ExportRequest request)
        {
            ExportRequestModel model = (ExportRequestModel)request;
            int? viewId = model.dtf();
            View3D view;
            if (!viewId.HasValue)
            {
                view = null;
            }
            else
            {
                Document doc = GetDocument();
                viewId = model.dtf();
                view = doc.GetElement(new ElementId(viewId.Value)) as View3D;
            }
            if (view != null)
            {
                AppLogger.GetInstance().Log(StringTable.cxg(-417511764) + view.Name + StringTable.cxg(-417500218), null, false, true);
                string fileName = StringTable.cxg(-417466991);
                if (!ExportIfc(session.WorkDirectory, fileName, request.deq(), model.dtf(), model.dth(), out session.IsLocked))
                    return PluginCore.Upload.RPC.Models.PluginWeb_ExportResult.Failed(PluginCore.Upload.RPC.Models.ExportStatus.FAILED, Localizer.dbp(StringTable.cxg(-417466911)), null, false, string.Empty);
                XmlAttributeElement ifcFile = new XmlAttributeElement(fileName);
                ifcFile.jah = true;
                // At most one export file per session may have jah set; this check throws before a
                // second one is added.
                if (session.ExportFiles.Any(f => f.jah))
                    throw new Exception(StringTable.cxg(-417511162) + session.LinkKey + StringTable.cxg(-417511060) + session.ExportFiles.First(f => f.jah).jag + StringTable.cxg(-417511102) + ifcFile.jag);
                session.ExportFiles.Add(ifcFile);
                session.dje_q7XQKM9LR6B7CQJAL4SALA5ZL4X_ejd = ifcFile.jag;
                // The extra element records the view's name and detail level.
                XElement viewElement = new XElement(StringTable.cxg(-417510743));
                viewElement.SetAttributeValue(StringTable.cxg(-417510743), view.Name);
                viewElement.SetAttributeValue(StringTable.cxg(-417510750), view.DetailLevel);
                session.ExtraElements.Add(viewElement);
                session.LinkKey = request.del();
                session.Remark = view != null ? view.UniqueId : string.Empty;
            }
            return null;
        }

        /// <summary>
        /// IFC files are produced through ExportPlanView, so both entry points share the same
        /// checks.
        /// </summary>
        public override PluginCore.Upload.RPC.Models.PluginWeb_ExportResult ExportIfcFile(ExportSession session, ExportRequest request, PluginCore.Upload.RPC.Models.PluginWeb_File file)
        {
            return ExportPlanView(session, request);
        }

        /// <summary>
        /// Exports the request's 3D view as the main model file, checks its footprint against other
        /// models of the same building, and enforces polygon limits. elementFilter and
        /// exportProgress are replaced here, so later hooks see this run's data. Without a 3D view,
        /// only the session summary fields are set, with polygon count 0 and null bounds.
        /// </summary>
        public override PluginCore.Upload.RPC.Models.PluginWeb_ExportResult ExportModelFile(ExportSession session, ExportRequest request, PluginCore.Upload.RPC.Models.PluginWeb_File file)
        {
            ExportRequestModel model = (ExportRequestModel)request;
            int polygonCount = 0;
            string boundsText = null;
            model.dfd();
            XYZ rebase = new XYZ(model.oxg.pbb.X, model.oxg.pbb.Y, model.oxg.pbb.Z);
            int? viewId = model.dtf();
            View3D view;
            if (!viewId.HasValue)
            {
                view = null;
            }
            else
            {
                Document doc = GetDocument();
                viewId = model.dtf();
                view = doc.GetElement(new ElementId(viewId.Value)) as View3D;
            }
            if (view != null)
            {
                elementFilter = new ElementIdMap();
                AppLogger.GetInstance().Log(StringTable.cxg(-417511764) + view.Name + StringTable.cxg(-417500218), null, false, true);
                string fileName = StringTable.cxg(-417511759);
                exportProgress = new FaceSignatureCache(rebase);
                Exporter3D exporter = new Exporter3D();
                exporter.jwc = elementFilter;
                double modelHeight = 0d;
                List<XYZ> points = new List<XYZ>();
                // jwm fills points and modelHeight, and its return value is used as the polygon
                // count for the limits below.
                polygonCount = exporter.jwm(GetDocument(), System.IO.Path.Combine(session.WorkDirectory, fileName), false, true, view, out modelHeight, points, 1f, rebase, exportProgress);
                if (exportProgress.failureCount > 0)
                    AppLogger.GetInstance().Log(StringTable.cxg(-417511807) + exportProgress.failureCount.ToString() + StringTable.cxg(-417511782), null, false, true);
                AppLogger.GetInstance().Log(StringTable.cxg(-417511732), null, false, true);
                string localBounds;
                // Bounds are computed twice. localBounds is in the model's own frame and goes into
                // the model file; boundsText is placed in the world and is stored as the session
                // caption. Both use the negated rebase point, padding 0.5, and the request's
                // origin and rotation.
                ComputeBounds(points, -model.oxg.pbb, 0.5, model.oxg.paz, model.oxg.pba, out localBounds, out boundsText);
                Func<string, double, Footprint> parseBounds = ParseBounds;
                // The padding of 20 is added twice to each size axis in ParseBounds, so this
                // footprint grows by 20 on every side before the overlap tests.
                Footprint footprint = parseBounds(boundsText, 20d);
                AppLogger.GetInstance().Log(StringTable.cxg(-417511723), null, false, true);
                int overlapping = 0;
                int separate = 0;
                Footprint other;
                // Other models under the same BuildingID are compared. The current model and
                // models without a bounding volume are skipped, and volumes that fail to parse are
                // ignored.
                foreach (PluginCore.RPC.ViewBuildingModel building in CreateExporter(request).lig(model.oxg.pax.BuildingID))
                {
                    if (model.oxg.pax.BuildingModelID != building.ID)
                    {
                        if (!string.IsNullOrEmpty(building.MainUpload?.BoundingVolume))
                        {
                            try
                            {
                                other = parseBounds(building.MainUpload.BoundingVolume, 0d);
                                if (footprint.jgo(other))
                                    overlapping++;
                                else
                                    separate++;
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                // The question appears only when at least one other model was compared and none
                // overlaps. Answering Yes aborts with REFILL_OPTIONS.
                if (separate > 0 && overlapping == 0 && System.Windows.MessageBox.Show(Localizer.dbp(StringTable.cxg(-417466920)) + StringTable.cxg(-417500349) + Localizer.dbp(StringTable.cxg(-417467109)) + StringTable.cxg(-417501159) + Localizer.dbp(StringTable.cxg(-417467021)), Localizer.dbp(StringTable.cxg(-417511525)), System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                    return PluginCore.Upload.RPC.Models.PluginWeb_ExportResult.Failed(PluginCore.Upload.RPC.Models.ExportStatus.REFILL_OPTIONS, Localizer.dbp(StringTable.cxg(-417511449)), null, false, string.Empty);
                AppLogger.GetInstance().Log(StringTable.cxg(-417511438), null, false, true);
                // Hard cap of 120,000,000 polygons for a single model, checked before the account
                // allowance.
                if (polygonCount > 120000000)
                    return PluginCore.Upload.RPC.Models.PluginWeb_ExportResult.Failed(PluginCore.Upload.RPC.Models.ExportStatus.FAILED, ErrorText.fin(polygonCount), uploadContext.ccx, false, string.Empty);
                // The message reports the overshoot in percent. Example: 60,000 new, 50,000 used
                // and 100,000 allowed give 110,000 × 100 / 100,000 − 100 = 10, rounded up.
                if (polygonCount + request.deb().UsedBuildingPolygons > request.deb().MaxBuildingPolygons)
                    return PluginCore.Upload.RPC.Models.PluginWeb_ExportResult.Failed(PluginCore.Upload.RPC.Models.ExportStatus.FAILED, Localizer.dbp(StringTable.cxg(-417511466), new object[] { Math.Ceiling((polygonCount + request.deb().UsedBuildingPolygons) * 100d / request.deb().MaxBuildingPolygons - 100d) }) + StringTable.cxg(-417501159) + Localizer.dbp(StringTable.cxg(-417511652), new object[] { request.deb().MaxBuildingPolygons }) + StringTable.cxg(-417501159) + Localizer.dbp(StringTable.cxg(-417511609), new object[] { request.deb().UsedBuildingPolygons }) + StringTable.cxg(-417501159) + Localizer.dbp(StringTable.cxg(-417511263), new object[] { polygonCount }) + StringTable.cxg(-417501159) + Localizer.dbp(StringTable.cxg(-417466698)), uploadContext.ccx, false, string.Empty);
                int elementCount = elementFilter.Count();
                // 2^24 or more elements only shows a dialog; the export continues.
                if (elementCount >= 16777216)
                    Autodesk.Revit.UI.TaskDialog.Show(StringTable.cxg(-417511032), StringTable.cxg(-417511015));
                ImageFile modelFile = new ImageFile(fileName, elementCount, polygonCount, modelHeight, localBounds);
                modelFile.jah = true;
                if (session.ExportFiles.Any(f => f.jah))
                    throw new Exception(StringTable.cxg(-417511162) + session.LinkKey + StringTable.cxg(-417511060) + session.ExportFiles.First(f => f.jah).jag + StringTable.cxg(-417511102) + modelFile.jag);
                session.ExportFiles.Add(modelFile);
                session.dje_q7XQKM9LR6B7CQJAL4SALA5ZL4X_ejd = modelFile.jag;
                XElement viewElement = new XElement(StringTable.cxg(-417510743));
                viewElement.SetAttributeValue(StringTable.cxg(-417510743), view.Name);
                viewElement.SetAttributeValue(StringTable.cxg(-417510750), view.DetailLevel);
                session.ExtraElements.Add(viewElement);
            }
            else
            {
                polygonCount = 0;
                AppLogger.GetInstance().Log(StringTable.cxg(-417510772), null, false, true);
            }
            // These summary fields are set whether or not a view was found.
            session.LinkKey = request.del();
            session.Remark = view != null ? view.UniqueId : string.Empty;
            session.Caption = boundsText;
            session.Version = polygonCount;
            return null;
        }

        /// <summary>
        /// Finds an oriented plan box around points. It rotates every point by
        /// PointMath.cfc(-angle) for angles 0, 0.1, 0.2 and so on up to 1.5 radians, takes the X
        /// and Z extent, and keeps the angle with the smallest width times depth. Height comes from
        /// the unrotated Y range. The same text is built twice: once in local terms, and once after
        /// adding offset, rotating by rotation and moving to origin.
        /// </summary>
        private static void ComputeBounds(List<XYZ> points, Point3D offset, double padding, Point3D origin, double rotation, out string localBounds, out string worldBounds)
        {
            Point3D center = default(Point3D);
            double bestAngle = 0d;
            double bestWidth = double.MaxValue;
            double bestDepth = double.MaxValue;
            // A quarter turn is enough because a box turned 90 degrees has the same area with
            // width and depth exchanged. The swap below covers that case.
            for (float angle = 0f; angle < Math.PI / 2; angle += 0.1f)
            {
                PointMath turn = PointMath.cfc(-angle);
                Double2 min = new Double2(double.MaxValue, double.MaxValue);
                Double2 max = new Double2(double.MinValue, double.MinValue);
                foreach (XYZ point in points)
                {
                    Point3D rotated = turn.cfh(new Point3D(point.X, point.Y, point.Z));
                    if (rotated.X < min.X)
                        min.X = rotated.X;
                    if (rotated.Z < min.Y)
                        min.Y = rotated.Z;
                    if (rotated.X > max.X)
                        max.X = rotated.X;
                    if (rotated.Z > max.Y)
                        max.Y = rotated.Z;
                }
                double width = max.X - min.X;
                double depth = max.Y - min.Y;
                // Strict less-than keeps the earliest angle on ties. The centre of the rotated box
                // is turned back by +angle to give a centre in the original frame.
                if (width * depth < bestWidth * bestDepth)
                {
                    bestWidth = width;
                    bestDepth = depth;
                    bestAngle = angle;
                    center = PointMath.cfc(angle).cfh(new Point3D((min.X + max.X) / 2d, 0d, (min.Y + max.Y) / 2d));
                }
            }
            double maxY = double.MinValue;
            double minY = double.MaxValue;
            foreach (XYZ point in points)
            {
                if (point.Y < minY)
                    minY = point.Y;
                if (point.Y > maxY)
                    maxY = point.Y;
            }
            center.Y = (maxY + minY) / 2d;
            Point3D size;
            // The first size component is always the longer side. When depth is longer, the sides
            // swap and the angle grows by pi/2 as a float. Example: width 2 and depth 5 at angle
            // 0.3 give size (5, h, 2) and angle about 1.87; padding then makes it (5.5, h + 0.5,
            // 2.5).
            if (bestWidth >= bestDepth)
            {
                size = new Point3D(bestWidth, maxY - minY, bestDepth);
            }
            else
            {
                size = new Point3D(bestDepth, maxY - minY, bestWidth);
                bestAngle += 1.5707963705062866;
            }
            size += new Point3D(padding, padding, padding);
            // With no points, every extent is still at its starting extreme, so size is replaced
            // by Point3D.dqu().
            if (points.Count == 0)
                size = Point3D.dqu();
            localBounds = StringTable.cxg(-417517516) + center.dqx(StringTable.cxg(-417517544)) + StringTable.cxg(-417517460) + size.dqx(StringTable.cxg(-417517544)) + StringTable.cxg(-417517443) + bestAngle.ToString(StringTable.cxg(-417517544), CultureInfo.InvariantCulture) + StringTable.cxg(-417517490);
            // For the world text, only the centre moves and the angle gains rotation; size is
            // unchanged.
            bestAngle += rotation;
            center = origin + PointMath.cfc(rotation).cfh(offset + center);
            worldBounds = StringTable.cxg(-417517516) + center.dqx(StringTable.cxg(-417517544)) + StringTable.cxg(-417517460) + size.dqx(StringTable.cxg(-417517544)) + StringTable.cxg(-417517443) + bestAngle.ToString(StringTable.cxg(-417517544), CultureInfo.InvariantCulture) + StringTable.cxg(-417517490);
        }

        /// <summary>
        /// Concatenates every byte formatted with the same format string, in array order.
        /// </summary>
        private static string ToHex(byte[] bytes)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
                builder.Append(bytes[i].ToString(StringTable.cxg(-417516638)));
            return builder.ToString();
        }

        /// <summary>
        /// Exports one sheet or view, hashes its content, and decides whether to drop it, skip it
        /// as unchanged, or package it. When it packages, it fills the session with the package
        /// file, discipline fields and a DrawingInfo placed in the world. hash is always set for
        /// the caller, which compares it with the stored value.
        /// </summary>
        private void ExportDrawing(PluginCore.Upload.RPC.Models.PluginWeb_File file, ExportSession session, ExportRequest request, TripleKey keys, byte[] key, Point3D origin, double rotation, List<PluginCore.RPC.DrawingInfo> drawings, ref string hash)
        {
            // Points are mapped through rotation combined with the origin translation; axis
            // vectors below use the rotation alone.
            PointMath placement = PointMath.cfc(rotation) * PointMath.cfg(origin);
            List<SheetViewport> exportedFiles = new List<SheetViewport>();
            int viewId;
            int.TryParse(file?.ViewID, out viewId);
            View view = GetDocument().GetElement(new ElementId(viewId)) as View;
            // Starts as the view's GenLevel; for sheets, ExportSheet overwrites it through its out
            // parameter.
            Level level = view.GenLevel;
            AppLogger.GetInstance().Log(StringTable.cxg(-417517504) + view.Name, null, false, true);
            ViewSheet sheet = view as ViewSheet;
            SheetViewport exported;
            if (sheet != null)
            {
                string name = FormatName(file.Name, file.SheetNumber, request.dej().NameFormatIndex);
                exported = ExportSheet(GetDocument(), key, session.WorkDirectory, sheet, file.ActiveViewPortID, name, out level, request.deb().LevelsAllowed);
            }
            else
            {
                exported = ExportViewDwf(GetDocument(), key, session.WorkDirectory, view);
            }

            Dictionary<string, string[]> warnings = new Dictionary<string, string[]>();
            // The exported file is read back with FileFormats.gml, and only the first model's
            // entries and resources are used.
            string zipPath = session.WorkDirectory + StringTable.cxg(-417500675) + exported.jag;
            List<FileFormats.ModelFileInfo> models = FileFormats.gml(zipPath, false, true, true, true, true, warnings, false, true);
            List<FileFormats.EntityDocument> modelEntries = models[0].gny;
            List<ElementReader> resources = models[0].gnv;

            // A SourceFile resource whose timestamp attribute equals the file's creation time, or
            // that time minus one second, is blanked before hashing. Re-exporting identical
            // content therefore hashes the same even though the file is new. Both strings use the
            // current culture's default date format.
            DateTime created = File.GetCreationTime(zipPath);
            string createdText = created.ToString();
            DateTime createdEarlier = created.AddSeconds(-1d);
            string createdEarlierText = createdEarlier.ToString();
            // For each entry, MD5 receives its saved XML, then the XML of every resource whose
            // Index equals the entry's goe, in list order. The final empty block completes the
            // hash.
            MD5 md5 = MD5.Create();
            foreach (FileFormats.EntityDocument entry in modelEntries)
            {
                MemoryStream stream = new MemoryStream();
                entry.goh().Save(stream);
                byte[] bytes = stream.ToArray();
                md5.TransformBlock(bytes, 0, bytes.Length, null, 0);
                foreach (ElementReader resource in resources)
                {
                    MemoryStream resourceStream = new MemoryStream();
                    if (resource.Index == entry.goe)
                    {
                        XElement resourceXml = resource.ToXml(false);
                        if (resource is SourceFile)
                        {
                            if (resourceXml.Attribute(StringTable.cxg(-417517477)).Value == createdText || resourceXml.Attribute(StringTable.cxg(-417517477)).Value == createdEarlierText)
                                resourceXml.SetAttributeValue(StringTable.cxg(-417517477), string.Empty);
                        }
                        resourceXml.Save(resourceStream);
                        bytes = resourceStream.ToArray();
                        md5.TransformBlock(bytes, 0, bytes.Length, null, 0);
                    }
                }
            }
            md5.TransformFinalBlock(new byte[0], 0, 0);
            hash = ToHex(md5.Hash);

            bool unchanged = false;
            if (uploadContext.ccu.ContainsKey(file.ExternalID))
                unchanged = uploadContext.ccu[file.ExternalID] == hash;
            BoundingBox2 contentBounds = FileFormats.gmj(resources, false, false);
            bool outsideSheet = false;
            if (sheet != null)
            {
                BoundingBoxUV sheetOutline = UnitConverter.FeetToMetres(sheet.Outline);
                BoundingBox2 sheetBounds = new BoundingBox2(new Double2(sheetOutline.Min.U, sheetOutline.Min.V), new Double2(sheetOutline.Max.U, sheetOutline.Max.V));
                outsideSheet = !contentBounds.ghe(sheetBounds);
            }
            // Content counts as empty when gha().X is below 1e-9, and for sheets it is also
            // dropped when the content bounds fail ghe against the sheet outline. The export file
            // is deleted and the Guid recorded in uploadContext.cct, which makes ExportDrawingFile
            // return early. Delete errors are ignored.
            if (contentBounds.gha().X < 1e-9f | outsideSheet)
            {
                AppLogger.GetInstance().Log(StringTable.cxg(-417517139) + (sheet != null ? StringTable.cxg(-417517132) : StringTable.cxg(-417510743)) + StringTable.cxg(-417503036) + view.Name, null, false, true);
                uploadContext.cct[file.Guid] = view.Name;
                try
                {
                    File.Delete(System.IO.Path.Combine(session.WorkDirectory, exported.jag));
                }
                catch (Exception)
                {
                }
            }
            else if (unchanged)
            {
                // An unchanged hash only logs and deletes the fresh export; no package,
                // DrawingInfo or session fields are produced.
                AppLogger.GetInstance().Log(StringTable.cxg(-417517176) + (sheet != null ? StringTable.cxg(-417517132) : StringTable.cxg(-417510743)) + StringTable.cxg(-417517163) + view.Name, null, false, true);
                try
                {
                    File.Delete(System.IO.Path.Combine(session.WorkDirectory, exported.jag));
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Builds the package through SheetPackager.cjk. For a sheet, the placement bounds
                // come from the mesh's Origin2 (the title block area); for a view, empty bounds
                // are used; the two also pass different lwp values. When the packager returns
                // files, matching embedded blobs inside the exported zip are rewritten with them.
                // As a closure, the same steps serve both the optional copy and the session
                // package.
                Action<string> writeSheetPackage = path =>
                {
                    FileBundle bundle;
                    if (sheet != null)
                    {
                        TexturedMesh mesh = (TexturedMesh)exported;
                        ViewPlacement sheetPlacement = new ViewPlacement();
                        BoundingBox2 bounds = new BoundingBox2();
                        bounds.ggx = new Double2(mesh.Origin2.ggx.X, mesh.Origin2.ggx.Y);
                        bounds.ggy = new Double2(mesh.Origin2.ggy.X, mesh.Origin2.ggy.Y);
                        sheetPlacement.lwj(bounds);
                        sheetPlacement.lwp((ana)3);
                        sheetPlacement.lxh((gx)4);
                        sheetPlacement.lwx(true);
                        bundle = SheetPackager.cjk(resources, modelEntries, path, sheetPlacement);
                    }
                    else
                    {
                        ViewPlacement viewPlacement = new ViewPlacement();
                        viewPlacement.lwj(new BoundingBox2(Double2.fbj(), Double2.fbj()));
                        viewPlacement.lwp((ana)1);
                        viewPlacement.lxh((gx)4);
                        viewPlacement.lwx(true);
                        bundle = SheetPackager.cjk(resources, modelEntries, path, viewPlacement);
                    }
                    if (bundle.Files.Count > 0)
                    {
                        List<EmbeddedBlob> blobs = resources.Where(resource => resource is EmbeddedBlob).Cast<EmbeddedBlob>().ToList();
                        UpdateZipEntries(zipPath, bundle.Files, blobs);
                    }
                };
                exportedFiles.Add(exported);
                // The copy is made only for sheets, when itj() is non-empty and itl() names an
                // existing folder. The name is the sheet number, a separator and itj(), with
                // invalid file name characters replaced. The lower-cased itj() selects a copy of
                // the export, a fresh DWF, a fresh DWG or the package. Any failure is swallowed,
                // so the upload continues without the copy.
                if (sheet != null && request.dej().itj() != string.Empty && Directory.Exists(request.dej().itl()))
                {
                    try
                    {
                        string copyName = sheet.SheetNumber + StringTable.cxg(-417517119) + request.dej().itj();
                        foreach (char invalid in System.IO.Path.GetInvalidFileNameChars())
                            copyName = copyName.Replace(invalid.ToString(), StringTable.cxg(-417504224));
                        string copyFolder = request.dej().itl();
                        string format = request.dej().itj().ToLower();
                        if (format == StringTable.cxg(-417517095))
                            File.Copy(System.IO.Path.Combine(session.WorkDirectory, exported.jag), System.IO.Path.Combine(copyFolder, copyName));
                        else if (format == StringTable.cxg(-417517102))
                            ExportDwfCopy(view, copyFolder, copyName);
                        else if (format == StringTable.cxg(-417517276))
                            ViewExportService.ExportViewAsDwg(GetDocument(), copyFolder, copyName, view, key);
                        else if (format == StringTable.cxg(-417517250))
                            writeSheetPackage(System.IO.Path.Combine(copyFolder, copyName));
                    }
                    catch (Exception)
                    {
                    }
                }
                // The package name is reserved through GetUniqueFileName, so it shares the view's
                // number, and is kept in session.Description for the ImportFormatInfo below.
                session.Description = GetUniqueFileName(view, session.WorkDirectory, StringTable.cxg(-417504248));
                writeSheetPackage(System.IO.Path.Combine(session.WorkDirectory, session.Description));
                exported.Note = StringTable.cxg(-417505884);

                ImportFormatInfo packageFile = new ImportFormatInfo(session.Description);
                packageFile.jah = true;
                if (session.ExportFiles.Any(f => f.jah))
                    throw new Exception(StringTable.cxg(-417517264) + session.LinkKey + StringTable.cxg(-417511060) + session.ExportFiles.First(f => f.jah).jag + StringTable.cxg(-417511102) + packageFile.jag);
                session.ExportFiles.Add(packageFile);
                session.dje_q7XQKM9LR6B7CQJAL4SALA5ZL4X_ejd = packageFile.jag;

                // When keys.Head is set, Style is the view parameter of that name formatted by
                // Encryptor.hio, or empty if the view lacks it; errors are logged and Style is
                // left unchanged. When Head is null, the literal keys.Body is used. Group follows
                // keys.Tail the same way but has no literal fallback.
                if (keys.Head != null)
                {
                    try
                    {
                        exported.Style = view.ParametersMap.Contains(keys.Head) ? Encryptor.hio(view.ParametersMap[keys.Head], GetDocument()) : string.Empty;
                    }
                    catch (Exception ex)
                    {
                        AppLogger.GetInstance().Log(StringTable.cxg(-417517292) + keys.Head + StringTable.cxg(-417500752) + ex.Message, null, true, true);
                    }
                }
                else
                {
                    exported.Style = keys.Body;
                }
                if (keys.Tail != null)
                {
                    try
                    {
                        exported.Group = view.ParametersMap.Contains(keys.Tail) ? Encryptor.hio(view.ParametersMap[keys.Tail], GetDocument()) : string.Empty;
                    }
                    catch (Exception ex)
                    {
                        AppLogger.GetInstance().Log(StringTable.cxg(-417517234) + keys.Tail + StringTable.cxg(-417500752) + ex.Message, null, true, true);
                    }
                }

                // Sheets keep the Sheet type. Other views map their ViewType one to one, and every
                // other type becomes Drawing.
                PluginCore.RPC.DrawingTypeEnum drawingType = PluginCore.RPC.DrawingTypeEnum.Sheet;
                if (sheet == null)
                {
                    switch (view.ViewType)
                    {
                        case ViewType.AreaPlan:
                            drawingType = PluginCore.RPC.DrawingTypeEnum.AreaPlan;
                            break;
                        case ViewType.CeilingPlan:
                            drawingType = PluginCore.RPC.DrawingTypeEnum.CeilingPlan;
                            break;
                        case ViewType.Detail:
                            drawingType = PluginCore.RPC.DrawingTypeEnum.Detail;
                            break;
                        case ViewType.Elevation:
                            drawingType = PluginCore.RPC.DrawingTypeEnum.Elevation;
                            break;
                        case ViewType.EngineeringPlan:
                            drawingType = PluginCore.RPC.DrawingTypeEnum.EngineeringPlan;
                            break;
                        case ViewType.FloorPlan:
                            drawingType = PluginCore.RPC.DrawingTypeEnum.FloorPlan;
                            break;
                        case ViewType.Section:
                            drawingType = PluginCore.RPC.DrawingTypeEnum.Section;
                            break;
                        default:
                            drawingType = PluginCore.RPC.DrawingTypeEnum.Drawing;
                            break;
                    }
                }

                // The origin goes through the full placement, while the axes are only rotated,
                // because direction vectors must not be shifted by the origin.
                PointMath turn = PointMath.cfc(rotation);
                Point3D drawingOrigin = placement.cfh(exported.Origin);
                Point3D uAxis = turn.cfh(exported.Axis1);
                Point3D vAxis = turn.cfh(exported.Axis2);
                PluginCore.RPC.DrawingInfo drawing = new PluginCore.RPC.DrawingInfo { ExternalID = file.ExternalID, Name = exported.ViewId };
                // The elevation is the export's Offset plus origin.Y, or NaN when the export
                // carries no Offset.
                drawing.OriginalElevation = exported.Offset.HasValue ? exported.Offset.Value + origin.Y : double.NaN;
                drawing.LevelExternalID = null;
                drawing.Origin = new PluginCore.RPC.DrawingInfoVec3 { X = drawingOrigin.X, Y = drawingOrigin.Y, Z = drawingOrigin.Z };
                drawing.UVec = new PluginCore.RPC.DrawingInfoVec3 { X = uAxis.X, Y = uAxis.Y, Z = uAxis.Z };
                drawing.VVec = new PluginCore.RPC.DrawingInfoVec3 { X = vAxis.X, Y = vAxis.Y, Z = vAxis.Z };
                drawing.Discipline = exported.Style;
                drawing.SubDiscipline = exported.Group;
                drawing.Type = drawingType;
                // Mapped is true for any positive active viewport. Other non-sheet drawings are
                // mapped unless their type's numeric value is 0, and sheets without a viewport are
                // not mapped.
                if (file.ActiveViewPortID.HasValue && file.ActiveViewPortID.Value > 0)
                    drawing.Mapped = true;
                else if (drawingType != PluginCore.RPC.DrawingTypeEnum.Sheet)
                    drawing.Mapped = (int)drawingType != 0;
                else
                    drawing.Mapped = false;

                // For a sheet mesh, Label2 becomes the drawing number and the name is reformatted
                // with it using the requested format index.
                if (exported is TexturedMesh)
                {
                    drawing.DrawingNumber = ((TexturedMesh)exported).Label2;
                    drawing.Name = FormatName(drawing.Name, drawing.DrawingNumber, request.dej().NameFormatIndex);
                }
                // The request's level entry with this level's UniqueId is shifted by origin.Y,
                // marked Has3D and given the id transformed by Encryptor.hix.
                if (level != null && request.deb().LevelsAllowed)
                {
                    PluginCore.RPC.LevelInfo levelInfo = request.ddq.Find(info => info.ExternalID == level.UniqueId);
                    if (levelInfo != null)
                    {
                        levelInfo.Elevation += origin.Y;
                        levelInfo.Has3D = true;
                        levelInfo.ExternalID = Encryptor.hix(level.UniqueId, key);
                    }
                }
                session.Drawing = drawing;
                drawings.Add(drawing);
            }
            // exportedFiles holds the export only in the packaging branch. The scan then adds
            // every matching file in the work directory whose name, compared case-insensitively,
            // is not yet listed.
            session.ExportFiles.AddRange(exportedFiles.Cast<ExportFile>());
            foreach (string path in Directory.GetFiles(session.WorkDirectory, StringTable.cxg(-417516867), SearchOption.TopDirectoryOnly))
            {
                string name = System.IO.Path.GetFileName(path);
                string lowerName = name.ToLower();
                if (session.ExportFiles.Where(f => f.jag.ToLower() == lowerName).Count() <= 0)
                    session.ExportFiles.Add(new ImportFormatInfo(name));
            }
        }

        /// <summary>
        /// Example: name "Plan", number "A1". Index 1 gives "A1", index 2 gives "A1", a separator
        /// and "Plan", index 3 gives the reverse order, and index 0 or any other value gives
        /// "Plan". A null number always returns the name.
        /// </summary>
        private static string FormatName(string name, string number, int formatIndex)
        {
            if (number == null)
                return name;
            switch (formatIndex)
            {
                case 0:
                    return name;
                case 1:
                    return number;
                case 2:
                    return number + StringTable.cxg(-417504238) + name;
                case 3:
                    return name + StringTable.cxg(-417504238) + number;
                default:
                    return name;
            }
        }

        /// <summary>
        /// Opens the zip for update and, for each blob whose Name is a key in contents, finds the
        /// first entry with the fixed suffix whose FullName contains blob.Label. That entry's bytes
        /// are replaced with the new content. Blobs without a match are left alone, and any error
        /// is logged rather than thrown.
        /// </summary>
        private static void UpdateZipEntries(string zipPath, Dictionary<string, byte[]> contents, List<EmbeddedBlob> blobs)
        {
            try
            {
                using (ZipArchive archive = ZipFile.Open(zipPath, ZipArchiveMode.Update))
                {
                    List<ZipArchiveEntry> entries = archive.Entries.Where(entry => entry.Name.EndsWith(StringTable.cxg(-417506221))).ToList();
                    foreach (EmbeddedBlob blob in blobs.Where(candidate => contents.ContainsKey(candidate.Name)))
                    {
                        ZipArchiveEntry entry = entries.FirstOrDefault(candidate => candidate.FullName.Contains(blob.Label));
                        if (entry != null)
                        {
                            using (StreamWriter writer = new StreamWriter(entry.Open()))
                            {
                                // Truncating first ensures no bytes of a longer previous entry
                                // remain. Bytes go straight to the base stream, and the writer
                                // only closes it on dispose.
                                writer.BaseStream.SetLength(0L);
                                writer.BaseStream.Write(contents[blob.Name], 0, contents[blob.Name].Length);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogger.GetInstance().Log(StringTable.cxg(-417516879), ex, true, true);
            }
        }

        /// <summary>
        /// Parses a bounding-volume XML element whose name matches case-insensitively, reading its
        /// centre, size and angle; any other root throws with the text in the message. Size grows
        /// by twice padding on every axis. Each corner is halved, rotated and moved by the centre,
        /// then added to the Footprint through jgm.
        /// </summary>
        private static Footprint ParseBounds(string text, double padding)
        {
            XElement element = XElement.Parse(text);
            if (element.Name.LocalName.ToLower() != StringTable.cxg(-417506250))
                throw new Exception(StringTable.cxg(-417506304) + text);
            Point3D center = Point3D.dsz(element.Attribute(StringTable.cxg(-417506204)).Value);
            Point3D size = Point3D.dsz(element.Attribute(StringTable.cxg(-417506181)).Value) + new Point3D(padding * 2d, padding * 2d, padding * 2d);
            PointMath turn = PointMath.cfc(double.Parse(element.Attribute(StringTable.cxg(-417506228)).Value, CultureInfo.InvariantCulture));
            Point3D[] corners = new Point3D[] { new Point3D(-size.X, -size.Y, -size.Z), new Point3D(-size.X, size.Y, size.Z), new Point3D(size.X, 0d, -size.Z), new Point3D(size.X, 0d, size.Z) };
            Footprint footprint = new Footprint();
            foreach (Point3D corner in corners)
                footprint.jgm(center + turn.cfh(corner * 0.5));
            return footprint;
        }
    }

    /// <summary>
    /// Collects the visible elements of one view and their types, then emits them with their
    /// parameters and the lookup tables those parameters refer to. An instance builds one report
    /// only; a second BuildReport throws.
    /// </summary>
    private sealed class ParameterReportBuilder
    {
        private Document document;
        private bool built;
        private FaceSignatureCache faceCache;
        private List<Element> elements = new List<Element>();
        private Dictionary<StorageType, int> storageTypes = new Dictionary<StorageType, int>();
        private Dictionary<int, Category> categories = new Dictionary<int, Category>();
        private Dictionary<DisplayUnitType, int> unitTypes = new Dictionary<DisplayUnitType, int>();
        private Dictionary<BuiltInParameterGroup, int> parameterGroups = new Dictionary<BuiltInParameterGroup, int>();

        public ParameterReportBuilder(Document doc, FaceSignatureCache faceCache)
        {
            document = doc;
            this.faceCache = faceCache;
        }

        public XDocument BuildReport(ElementIdMap idMap, View view, byte[] key, Document doc)
        {
            if (built)
                throw new Exception(StringTable.cxg(-417505300));
            // CollectElements must run before AddElementTypes, which appends the types of whatever
            // was collected.
            CollectElements(view);
            AddElementTypes();
            XElement elementsXml = BuildElements(idMap, view, doc);
            // Lookups are built after the elements because the GetIndex calls in BuildElements
            // fill the lookup dictionaries; building them earlier would emit empty tables.
            XElement lookups = BuildLookups();
            XDocument report = new XDocument();
            XElement root = new XElement(StringTable.cxg(-417505995));
            report.Add(root);
            root.Add(lookups);
            root.Add(elementsXml);
            built = true;
            return report;
        }

        private XElement BuildLookups()
        {
            XElement lookups = new XElement(StringTable.cxg(-417505294));
            lookups.Add(BuildLookup(categories));
            lookups.Add(BuildLookup(storageTypes, null));
            lookups.Add(BuildLookup(unitTypes, null));
            lookups.Add(BuildLookup(parameterGroups, StringTable.cxg(-417505338)));
            return lookups;
        }

        /// <summary>
        /// Category lookup: each entry pairs the category name with its integer id, and the table
        /// is named after the lowered type name "category".
        /// </summary>
        private XElement BuildLookup(Dictionary<int, Category> values)
        {
            XElement lookup = new XElement(StringTable.cxg(-417505318));
            lookup.Add(new XAttribute(StringTable.cxg(-417504612), typeof(Category).Name.ToLower()));
            foreach (KeyValuePair<int, Category> entry in values)
            {
                XElement item = new XElement(StringTable.cxg(-417505489));
                item.Add(new XAttribute(StringTable.cxg(-417505497), entry.Value.Name.ToString()));
                item.Add(new XAttribute(StringTable.cxg(-417506023), entry.Key));
                lookup.Add(item);
            }
            return lookup;
        }

        /// <summary>
        /// The table is named by name, or by the lowered type name when name is null.
        /// BuiltInParameterGroup keys get their display label from LabelUtils plus their enum name;
        /// other keys are written with ToString.
        /// </summary>
        private XElement BuildLookup<T>(Dictionary<T, int> values, string name)
        {
            XElement lookup = new XElement(StringTable.cxg(-417505318));
            string typeName = name ?? typeof(T).Name.ToLower();
            lookup.Add(new XAttribute(StringTable.cxg(-417504612), typeName));
            foreach (KeyValuePair<T, int> entry in values)
            {
                XElement item = new XElement(StringTable.cxg(-417505489));
                if (entry.Key is BuiltInParameterGroup)
                {
                    BuiltInParameterGroup group = (BuiltInParameterGroup)(object)entry.Key;
                    item.Add(new XAttribute(StringTable.cxg(-417505497), LabelUtils.GetLabelFor(group)));
                    item.Add(new XAttribute(StringTable.cxg(-417505473), entry.Key.ToString()));
                }
                else
                {
                    item.Add(new XAttribute(StringTable.cxg(-417505497), entry.Key.ToString()));
                }
                item.Add(new XAttribute(StringTable.cxg(-417506023), entry.Value));
                lookup.Add(item);
            }
            return lookup;
        }

        /// <summary>
        /// Each element becomes a row with its export id, an optional face signature, and one entry
        /// per kept parameter. Failures are caught per parameter and per element, so a bad value
        /// drops only that parameter, and an error in the row setup drops only that element.
        /// </summary>
        private XElement BuildElements(ElementIdMap idMap, View view, Document doc)
        {
            XElement result = new XElement(StringTable.cxg(-417505481));
            foreach (Element element in elements)
            {
                try
                {
                    XElement elementXml = new ElementRow(element, idMap).__n32f78b44073ea4a7cafc0ca3();
                    XElement exportId = new XElement(StringTable.cxg(-417505412));
                    exportId.Add(new XAttribute(StringTable.cxg(-417505497), StringTable.cxg(-417505420)));
                    exportId.Add(new XAttribute(StringTable.cxg(-417505462), 3));
                    // The export id from ExportUtils is shortened by ShortGuidCodec and stored as
                    // a parameter entry with fixed type and group values.
                    exportId.Add(new XAttribute(StringTable.cxg(-417505442), ShortGuidCodec.ToShortString(ExportUtils.GetExportId(doc, element.Id))));
                    exportId.Add(new XAttribute(StringTable.cxg(-417505450), -5000100));
                    elementXml.Add(exportId);
                    // A face signature is added only when a cache exists and it holds an entry for
                    // this element's id.
                    string faceSignature = faceCache?.Lookup(element.Id.IntegerValue);
                    if (faceSignature != null)
                        elementXml.Add(new XAttribute(StringTable.cxg(-417513304), faceSignature));
                    foreach (Parameter parameter in element.Parameters)
                    {
                        try
                        {
                            string name = Encryptor.him(parameter.Definition.Name);
                            // Parameters are skipped when the name is empty or there is no value,
                            // when the value size is over 1024, when the definition is a hidden
                            // internal one other than one named exception, or when the name is one
                            // of four excluded names.
                            if (string.IsNullOrEmpty(name) || !parameter.HasValue)
                                continue;
                            if (GetValueSize(parameter) > 1024)
                                continue;
                            InternalDefinition definition = parameter.Definition as InternalDefinition;
                            if (definition != null && !definition.Visible && name != StringTable.cxg(-417513310))
                                continue;
                            if (name == StringTable.cxg(-417513342) || name == StringTable.cxg(-417513240) || name == StringTable.cxg(-417513218) || name == StringTable.cxg(-417513266))
                                continue;

                            XElement parameterXml = new XElement(StringTable.cxg(-417505412));
                            parameterXml.Add(new XAttribute(StringTable.cxg(-417505497), name));
                            try
                            {
                                parameterXml.Add(new XAttribute(StringTable.cxg(-417505462), GetIndex(parameter.StorageType)));
                            }
                            catch
                            {
                            }
                            if (parameter.StorageType == StorageType.Double)
                            {
                                try
                                {
                                    if (Encryptor.hin(parameter))
                                        parameterXml.Add(new XAttribute(StringTable.cxg(-417513249), GetIndex(parameter.DisplayUnitType)));
                                }
                                catch
                                {
                                }
                            }
                            try
                            {
                                string value = Encryptor.him(Encryptor.hio(parameter, element.Document));
                                if (value == null)
                                    value = string.Empty;
                                parameterXml.Add(new XAttribute(StringTable.cxg(-417505442), value));
                                // An Integer parameter whose formatted value does not parse as an
                                // int has its type index switched to String's, so readers do not
                                // expect a number.
                                if (parameter.StorageType == StorageType.Integer)
                                {
                                    try
                                    {
                                        int number;
                                        if (!int.TryParse(value, out number))
                                        {
                                            XAttribute typeAttribute = parameterXml.Attribute(StringTable.cxg(-417505462));
                                            int typeIndex = GetIndex(StorageType.String);
                                            typeAttribute.Value = typeIndex.ToString();
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        AppLogger.GetInstance().Log(StringTable.cxg(-417513263) + name + StringTable.cxg(-417513410), ex, false, false);
                                    }
                                }
                                // The same downgrade applies to Double parameters whose formatted
                                // value does not parse as a double.
                                if (parameter.StorageType == StorageType.Double)
                                {
                                    try
                                    {
                                        double number;
                                        if (!double.TryParse(value, out number))
                                        {
                                            XAttribute typeAttribute = parameterXml.Attribute(StringTable.cxg(-417505462));
                                            int typeIndex = GetIndex(StorageType.String);
                                            typeAttribute.Value = typeIndex.ToString();
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            catch
                            {
                            }
                            try
                            {
                                parameterXml.Add(new XAttribute(StringTable.cxg(-417505450), GetIndex(parameter.Definition.ParameterGroup)));
                            }
                            catch
                            {
                            }
                            elementXml.Add(parameterXml);
                        }
                        catch
                        {
                        }
                    }
                    result.Add(elementXml);
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// The category id doubles as the lookup index, and the first Category object seen for an
        /// id is stored. A null category gives 0 and is not stored.
        /// </summary>
        private int GetIndex(Category category)
        {
            if (category == null)
                return 0;
            int id = category.Id.IntegerValue;
            if (!categories.ContainsKey(id))
                categories[id] = category;
            return id;
        }

        private int GetIndex(DisplayUnitType unitType)
        {
            return GetIndex(unitTypes, unitType);
        }

        /// <summary>
        /// Returns a rough size. Integer and ElementId values give 4 and Double values give 8;
        /// strings give their character count, falling back to the formatted value's length.
        /// Unreadable strings and None give 1200, so the caller's limit of 1024 keeps numbers and
        /// drops only text longer than 1024 characters.
        /// </summary>
        private int GetValueSize(Parameter parameter)
        {
            switch (parameter.StorageType)
            {
                case StorageType.None:
                    return 1200;
                case StorageType.Integer:
                    return BitConverter.GetBytes(parameter.AsInteger()).Length;
                case StorageType.Double:
                    return BitConverter.GetBytes(parameter.AsDouble()).Length;
                case StorageType.String:
                    try
                    {
                        if (parameter.AsString() != null)
                            return parameter.AsString().ToCharArray().Length;
                        if (parameter.AsValueString() != null)
                            return parameter.AsValueString().ToCharArray().Length;
                    }
                    catch (Exception)
                    {
                        return 1200;
                    }
                    return 1200;
                case StorageType.ElementId:
                    return BitConverter.GetBytes(parameter.AsElementId().IntegerValue).Length;
                default:
                    return 0;
            }
        }

        private int GetIndex(StorageType storageType)
        {
            return GetIndex(storageTypes, storageType);
        }

        private int GetIndex(BuiltInParameterGroup group)
        {
            return GetIndex(parameterGroups, group);
        }

        /// <summary>
        /// A key is registered once with its hash code as index, which for an int-based enum is its
        /// numeric value. Later calls return the stored value.
        /// </summary>
        private int GetIndex<T>(Dictionary<T, int> values, T key)
        {
            if (!values.ContainsKey(key))
                values[key] = key.GetHashCode();
            return values[key];
        }

        /// <summary>
        /// Keeps each non-type element in the view whose geometry, read with the view's options, is
        /// visible and contains at least one visible object that is not a curve. Elements that draw
        /// only lines are left out.
        /// </summary>
        private void CollectElements(View view)
        {
            FilteredElementCollector collector = new FilteredElementCollector(document, view.Id);
            Options options = document.Application.Create.NewGeometryOptions();
            if (options != null)
            {
                options.ComputeReferences = false;
                options.IncludeNonVisibleObjects = false;
                if (view != null)
                    options.View = view;
            }
            foreach (Element element in collector.WhereElementIsNotElementType())
            {
                if (element == null)
                    continue;
                GeometryElement geometry = element.get_Geometry(options);
                if (geometry == null || geometry.Visibility != Visibility.Visible)
                    continue;
                bool hasVisibleGeometry = false;
                foreach (GeometryObject geometryObject in geometry)
                {
                    if (geometryObject.Visibility == Visibility.Visible && !(geometryObject is Curve))
                    {
                        hasVisibleGeometry = true;
                        break;
                    }
                }
                if (hasVisibleGeometry)
                    elements.Add(element);
            }
        }

        /// <summary>
        /// Appends each distinct type of the collected elements once, after all instances, so types
        /// get rows in the same report. Elements without a type are skipped.
        /// </summary>
        private void AddElementTypes()
        {
            Dictionary<int, Element> types = new Dictionary<int, Element>();
            foreach (Element element in elements)
            {
                Element type = document.GetElement(element.GetTypeId());
                if (type == null)
                    continue;
                if (!types.ContainsKey(type.Id.IntegerValue))
                    types[type.Id.IntegerValue] = type;
            }
            foreach (KeyValuePair<int, Element> entry in types)
            {
                elements.Add(entry.Value);
            }
        }
    }

    /// <summary>
    /// Exports single views and describes how their drawings map to model space.
    /// </summary>
    public sealed class ViewExportService
    {
        /// <summary>
        /// Returns a plan-based elevation in metres. With a GenLevel it uses the level's project
        /// elevation; when plus15IfPlanView is set, floor and ceiling plans add 1.5 and engineering
        /// plans add 1.7. For example, a level at 10 ft (3.048 m) on a floor plan gives 4.548.
        /// Without a level, the view origin's Z is returned and the flag has no effect.
        /// </summary>
        public static double GetViewElevation(View view, bool plus15IfPlanView)
        {
            double z = UnitConverter.FeetToMetres(view.Origin.Z);

            if (view.GenLevel != null)
            {
                double levelElevation = UnitConverter.FeetToMetres(view.GenLevel.ProjectElevation);

                if (plus15IfPlanView)
                {
                    if (view.ViewType == ViewType.FloorPlan)
                        levelElevation += 1.5;
                    else if (view.ViewType == ViewType.CeilingPlan)
                        levelElevation += 1.5;
                    else if (view.ViewType == ViewType.EngineeringPlan)
                        levelElevation += 1.7;
                }

                return levelElevation;
            }

            return z;
        }

        /// <summary>
        /// Exports one view to DWG with fixed colour, version, scaling and unit settings, and
        /// returns the same mapping as any other ExportViewToFile call.
        /// </summary>
        public static SheetViewport ExportViewAsDwg(Document doc, string folder, string fileName, View view, byte[] key)
        {
            DWGExportOptions dWGExportOptions = new DWGExportOptions();
            dWGExportOptions.Colors = ExportColorMode.IndexColors;
            dWGExportOptions.ExportingAreas = true;
            dWGExportOptions.FileVersion = DwgFileVersion;
            dWGExportOptions.LineScaling = LineScaling.ViewScale;
            dWGExportOptions.MergedViews = false;
            dWGExportOptions.SharedCoords = false;
            dWGExportOptions.TargetUnit = DwgTargetUnit;
            return ExportViewToFile(doc, folder, fileName, view, key, dWGExportOptions);
        }

        /// <summary>
        /// Exports v with the given options and returns a SheetViewport tying the drawing to the
        /// model. The outline is placed in view-plane coordinates, the origin is taken along the
        /// view direction or at the clip plane height, and axes are reordered. Only DWG, DWFX and
        /// DWF options are accepted.
        /// </summary>
        public static SheetViewport ExportViewToFile(Document doc, string folder, string fileName, View v, byte[] key, object options)
        {
            BoundingBoxUV Outline = UnitConverter.FeetToMetres(v.Outline);
            // The outline in metres is multiplied by the view scale, so a 0.2 m outline at scale
            // 100 spans 20 m.
            Outline.Min = Outline.Min.Multiply(v.Scale);
            Outline.Max = Outline.Max.Multiply(v.Scale);
            XYZ center = UnitConverter.FeetToMetres(v.Origin);

            // Offsets are the origin's projections on the right and up directions; adding them
            // moves the outline to where the view origin sits.
            double udiff = center.DotProduct(v.RightDirection);
            double vdiff = center.DotProduct(v.UpDirection);

            BoundingBoxUV newOutline = new BoundingBoxUV();
            newOutline.Min = Outline.Min + new UV(udiff, vdiff);
            newOutline.Max = Outline.Max + new UV(udiff, vdiff);
            XYZ view = v.ViewDirection.Normalize();
            // The origin keeps only its component along the view direction; for example, (1,2,3)
            // with direction (0,0,1) becomes (0,0,3).
            center = center.DotProduct(view) * view;

            if (options is DWGExportOptions)
            {
                List<ElementId> views = new List<ElementId>();
                views.Add(v.Id);
                doc.Export(folder, fileName, views, (DWGExportOptions)options);
            }
            else if (options is DWFXExportOptions)
            {
                ViewSet views = new ViewSet();
                views.Insert(v);
                doc.Export(folder, fileName, views, (DWFXExportOptions)options);
            }
            else if (options is DWFExportOptions)
            {
                ViewSet views = new ViewSet();
                views.Insert(v);
                doc.Export(folder, fileName, views, (DWFExportOptions)options);
            }
            else
            {
                throw new NotSupportedException();
            }

            // The bottom clip plane height, when present and the view has a level, is made
            // absolute by adding the level's project elevation; both are converted to metres
            // first.
            double? levelHeight = Encryptor.hja(v, PlanViewPlane.BottomClipPlane);
            if (v.GenLevel != null && levelHeight.HasValue)
                levelHeight = UnitConverter.FeetToMetres(levelHeight.Value) + UnitConverter.FeetToMetres(v.GenLevel.ProjectElevation);
            BoundingBox2 bounds = new BoundingBox2(new Double2(newOutline.Min.U, newOutline.Min.V), new Double2(newOutline.Max.U, newOutline.Max.V));
            // Points and axes are reordered from (X, Y, Z) to (Y, Z, X), the order this file uses
            // for Point3D values. The clip height, when known, replaces the vertical component.
            Point3D origin = new Point3D(center.Y, levelHeight.HasValue ? levelHeight.Value : center.Z, center.X);
            Point3D right = new Point3D(v.RightDirection.Y, v.RightDirection.Z, v.RightDirection.X);
            Point3D up = new Point3D(v.UpDirection.Y, v.UpDirection.Z, v.UpDirection.X);
            double? levelElevation = v.GenLevel != null ? UnitConverter.FeetToMetres(v.GenLevel.ProjectElevation) : (double?)null;
            SheetViewport exported = new SheetViewport(fileName, v.UniqueId, bounds, origin, right, up, levelElevation);
            // ViewId and SheetNumber both receive the sanitized view name, and SheetName holds the
            // view type name.
            exported.ViewId = exported.SheetNumber = TextSanitizer.ApplyReplacements(v.Name, StringTable.cxg(-417501159));
            exported.Scale = v.Scale;
            exported.SheetName = v.ViewType.ToString();
            exported.IsVisible = true;
            return exported;
        }
    }

    /// <summary>
    /// Reads the viewports on a sheet and works out, for each plan-like view, how sheet coordinates
    /// map into the model. It also builds the mesh description of an exported sheet.
    /// </summary>
    public sealed class SheetViewports
    {
        /// <summary>
        /// Counts a view as plan-like when it faces up (ViewDirection.Z above 0.99) and has a
        /// level, or when it is an elevation, section or detail.
        /// </summary>
        internal static bool IsPlanLikeView(View view)
        {
            if (view.ViewDirection.Z > 0.99 && view.GenLevel != null)
                return true;
            else if (view.ViewType == ViewType.Elevation || view.ViewType == ViewType.Section)
                return true;
            else
                return view.ViewType == ViewType.Detail;
        }

        /// <summary>
        /// Lists the sheet's viewports whose views are neither the base View type nor schedules.
        /// With sortByArea and more than one item, each item gets a size measure and the list is
        /// ordered largest first; otherwise area stays -1.
        /// </summary>
        public static List<ViewportInfo> GetSheetViewports(ViewSheet vs, bool sortByArea)
        {
            List<ViewportInfo> list = new List<ViewportInfo>();
            ElementId[] viewportIDs = vs.GetAllViewports().ToArray();
            foreach (ElementId viewportID in viewportIDs)
            {
                Viewport viewport = vs.Document.GetElement(viewportID) as Viewport;
                if (viewport != null)
                {
                    View view = vs.Document.GetElement(viewport.ViewId) as View;
                    if (view != null && view.GetType() != typeof(View) && view.GetType() != typeof(ViewSchedule))
                    {
                        bool isPlanView = IsPlanLikeView(view);
                        list.Add(new ViewportInfo
                        {
                            viewport = viewport,
                            viewportId = viewport.Id.IntegerValue,
                            isPlanView = isPlanView,
                            area = -1.0,
                            view = view
                        });
                    }
                }
            }
            if (list.Count > 1 & sortByArea)
            {
                foreach (ViewportInfo item in list)
                {
                    Outline boxOutline = item.viewport.GetBoxOutline();
                    XYZ subtraction = boxOutline.MaximumPoint - boxOutline.MinimumPoint;
                    // The measure is the squared diagonal of the box outline; for example, a 3 by
                    // 4 box gives 25.
                    item.area = subtraction.X * subtraction.X + subtraction.Y * subtraction.Y;
                }
                list.Sort(CompareByFlagThenArea);
            }
            return list;
        }

        /// <summary>
        /// Compares by area alone, in descending order, by comparing right with left.
        /// </summary>
        private static int CompareByFlagThenArea(ViewportInfo left, ViewportInfo right)
        {
            return right.area.CompareTo(left.area);
        }

        /// <summary>
        /// Builds one layout per plan-like viewport on the sheet. Each layout holds the inset sheet
        /// rectangle in metres and a model origin plus scaled axes, so that origin + u × uAxis + v
        /// × vAxis gives the model point for sheet point (u, v). When at least one layout exists
        /// and ssbbox is given, ssbbox is overwritten with the sheet outline.
        /// </summary>
        public static List<SheetViewport> GetViewportLayouts(ViewSheet vs, BoundingBoxUV ssbbox)
        {
            List<SheetViewport> ret = new List<SheetViewport>();
            bool flag = false;
            foreach (ElementId viewportID in vs.GetAllViewports())
            {
                Viewport viewport2 = vs.Document.GetElement(viewportID) as Viewport;
                if (viewport2 == null)
                    continue;
                View view3 = vs.Document.GetElement(viewport2.ViewId) as View;
                if (view3 == null)
                    continue;
                if (IsPlanLikeView(view3))
                {
                    Outline boxOutline = viewport2.GetBoxOutline();
                    // The box is converted from feet with 0.3048 and shrunk by 0.003048 m (0.01
                    // ft) on every side. For example, 1 to 2 ft in X becomes 0.307848 to 0.606552
                    // m.
                    UV utmp = new UV(boxOutline.MinimumPoint.X * 0.3048 + 0.003048, boxOutline.MinimumPoint.Y * 0.3048 + 0.003048);
                    UV vtmp = new UV(boxOutline.MaximumPoint.X * 0.3048 - 0.003048, boxOutline.MaximumPoint.Y * 0.3048 - 0.003048);

                    BoundingBoxUV otherbbox = UnitConverter.FeetToMetres(view3.Outline);
                    otherbbox.Min *= view3.Scale;
                    otherbbox.Max *= view3.Scale;

                    XYZ vecCenter = UnitConverter.FeetToMetres(view3.Origin);
                    XYZ rightCenter = view3.RightDirection;
                    XYZ upCenter = view3.UpDirection;
                    ViewportRotation rotation = viewport2.Rotation;
                    double extent;
                    // The scale is model extent per sheet metre. A scaled outline 20 m wide in a
                    // viewport 0.2 m wide gives 100. Rotated viewports measure the V extent
                    // instead, because the view's height runs along sheet X.
                    if (rotation == ViewportRotation.None)
                        extent = otherbbox.Max.U - otherbbox.Min.U;
                    else
                        extent = otherbbox.Max.V - otherbbox.Min.V;
                    double scale = extent / (vtmp.U - utmp.U);

                    XYZ vecModifier = vecCenter;
                    // Each rotation picks the model corner that sits at the viewport's lower-left
                    // and turns the axes to match. Clockwise uses (Max.U, Min.V) with right
                    // becoming up and up becoming minus right; counterclockwise uses (Min.U,
                    // Max.V) with the opposite turn.
                    switch (rotation)
                    {
                        case ViewportRotation.Clockwise:
                            vecModifier += rightCenter * otherbbox.Max.U + upCenter * otherbbox.Min.V;
                            rightCenter = upCenter; upCenter = -view3.RightDirection;
                            break;
                        case ViewportRotation.Counterclockwise:
                            vecModifier += rightCenter * otherbbox.Min.U + upCenter * otherbbox.Max.V;
                            rightCenter = -upCenter; upCenter = view3.RightDirection;
                            break;
                        case ViewportRotation.None:
                            vecModifier += rightCenter * otherbbox.Min.U + upCenter * otherbbox.Min.V;
                            break;
                    }
                    rightCenter = rightCenter * scale;
                    upCenter = upCenter * scale;
                    // Moving back from the corner by the sheet position of the inset minimum gives
                    // the model point for sheet origin (0, 0).
                    vecCenter = vecModifier - (utmp.U * (rightCenter)) - (utmp.V * (upCenter));

                    // With a level, the height becomes the absolute bottom clip height, or the
                    // level's project elevation when there is no clip height.
                    double? levelHeight = Encryptor.hja(view3, PlanViewPlane.BottomClipPlane);
                    if (view3 != null && view3.GenLevel != null)
                    {
                        if (levelHeight.HasValue)
                            levelHeight = UnitConverter.FeetToMetres(levelHeight.Value) + UnitConverter.FeetToMetres(view3.GenLevel.ProjectElevation);
                        vecCenter = new XYZ(vecCenter.X, vecCenter.Y, levelHeight.HasValue ? levelHeight.Value : UnitConverter.FeetToMetres(view3.GenLevel.ProjectElevation));
                    }
                    // Origin and axes are stored in (Y, Z, X) order, like ExportViewToFile's
                    // output.
                    ret.Add(new SheetViewport
                    {
                        origin = new XYZ(vecCenter.Y, vecCenter.Z, vecCenter.X),
                        uAxis = new XYZ(rightCenter.Y, rightCenter.Z, rightCenter.X),
                        vAxis = new XYZ(upCenter.Y, upCenter.Z, upCenter.X),
                        minCorner = utmp,
                        maxCorner = vtmp,
                        view = view3,
                        viewport = viewport2
                    });
                    flag = true;
                }
            }
            if (flag && ssbbox != null)
            {
                BoundingBoxUV sheetOutline = UnitConverter.FeetToMetres(vs.Outline);
                ssbbox.Min = sheetOutline.Min;
                ssbbox.Max = sheetOutline.Max;
            }
            return ret;
        }

        /// <summary>
        /// Exports the whole sheet as DWFX and returns a TexturedMesh with one face per plan-like
        /// viewport. Title block bounds are stored as Origin2. The mesh origin and axes come from
        /// the chosen viewport, or default to the zero origin with X (1,0,0) and Y (0,0,-1) when
        /// none is chosen.
        /// </summary>
        public static TexturedMesh BuildSheetExport(Document doc, string folder, string OutputFilename, ViewSheet vs, byte[] key, int? vpID, string Name, out Level levelOutput, bool includeFamilysLevels)
        {
            levelOutput = null;
            List<SheetViewport> all_ViewCompsits = GetViewportLayouts(vs, null);
            BoundingBoxUV bbox = UnitConverter.FeetToMetres(vs.Outline);
            UV diff = bbox.Max - bbox.Min;

            FilteredElementCollector titleBlocks = new FilteredElementCollector(doc, vs.Id).OfCategory(BuiltInCategory.OST_TitleBlocks).OfClass(typeof(FamilyInstance));
            double width = 0d;
            double height = 0d;
            // The bounds start inverted so the first title block's box replaces them. With no
            // title blocks the sheet outline is used instead.
            BoundingBoxUV titleBlockBounds = new BoundingBoxUV(float.MaxValue, float.MaxValue, -float.MaxValue, -float.MaxValue);
            foreach (Element element in titleBlocks)
            {
                FamilyInstance titleBlock = (FamilyInstance)element;
                try
                {
                    Parameter widthParameter = titleBlock.get_Parameter(BuiltInParameter.SHEET_WIDTH);
                    Parameter heightParameter = titleBlock.get_Parameter(BuiltInParameter.SHEET_HEIGHT);
                    if (widthParameter != null)
                        width = Math.Max(width, widthParameter.AsDouble());
                    if (heightParameter != null)
                        height = Math.Max(height, heightParameter.AsDouble());
                }
                catch (Exception)
                {
                }
                try
                {
                    BoundingBoxXYZ box = titleBlock.get_BoundingBox(vs);
                    titleBlockBounds.Min = new UV(Math.Min(titleBlockBounds.Min.U, box.Min.X), Math.Min(titleBlockBounds.Min.V, box.Min.Y));
                    titleBlockBounds.Max = new UV(Math.Max(titleBlockBounds.Max.U, box.Max.X), Math.Max(titleBlockBounds.Max.V, box.Max.Y));
                }
                catch (Exception)
                {
                }
            }
            if (titleBlockBounds.Min.U > titleBlockBounds.Max.U || titleBlockBounds.Min.V > titleBlockBounds.Max.V)
                titleBlockBounds = vs.Outline;
            // Width and height become the larger of the parameter values and the box size, and Max
            // is rebuilt from Min. For example, a parameter width of 2.76 ft and a box 2.8 ft wide
            // give 2.8. Everything stays in feet until the conversion for Origin2.
            UV titleBlockSize = titleBlockBounds.Max - titleBlockBounds.Min;
            width = Math.Max(width, titleBlockSize.U);
            height = Math.Max(height, titleBlockSize.V);
            titleBlockBounds.Max = titleBlockBounds.Min + new UV(width, height);

            DWFXExportOptions dWFExportOptions = new DWFXExportOptions
            {
                CropBoxVisible = false,
                ExportingAreas = true,
                ExportObjectData = false,
                ImageFormat = DwfImageFormat,
                StopOnError = false,
                PortraitLayout = diff.U < diff.V,
                PaperFormat = SheetPaperFormat
            };
            ViewSet views = new ViewSet();
            views.Insert(vs);
            doc.Export(folder, OutputFilename, views, dWFExportOptions);

            XYZ BoundingBoxOrigin = XYZ.Zero;
            XYZ BoundingBoxXvec = new XYZ(1d, 0d, 0d);
            XYZ BoundingBoxYvec = new XYZ(0d, 0d, -1d);
            double? biggest_level_elevation = null;

            double biggestArea = 0d;
            SheetViewport biggest = null;
            // A viewport is chosen only for a nonzero vpID. The loop stops at the first layout
            // whose viewport id matches; without a match, the layout with the largest area is
            // chosen. Only the chosen layout's face is marked visible.
            if (vpID.HasValue && vpID.Value != 0)
            {
                foreach (SheetViewport item in all_ViewCompsits)
                {
                    if (vpID.HasValue && item.viewport.Id.IntegerValue == vpID.Value)
                    {
                        biggest = item;
                        break;
                    }
                    if (item.GetArea() > biggestArea)
                    {
                        biggest = item;
                        biggestArea = item.GetArea();
                    }
                }

                if (biggest != null)
                {
                    BoundingBoxOrigin = biggest.origin;
                    BoundingBoxXvec = biggest.uAxis;
                    BoundingBoxYvec = biggest.vAxis;
                    // Level elevation and levelOutput are produced only when includeFamilysLevels
                    // is true and the chosen view has a level.
                    biggest_level_elevation = biggest.view.GenLevel != null & includeFamilysLevels ? UnitConverter.FeetToMetres(biggest.view.GenLevel.ProjectElevation) : (double?)null;
                    levelOutput = includeFamilysLevels ? biggest.view.GenLevel : null;
                    biggest.isSelected = true;
                }
            }

            return new TexturedMesh(OutputFilename, vs.UniqueId, new BoundingBox2(new Double2(bbox.Min.U, bbox.Min.V), new Double2(bbox.Max.U, bbox.Max.V)), new Point3D(BoundingBoxOrigin.X, BoundingBoxOrigin.Y, BoundingBoxOrigin.Z), new Point3D(BoundingBoxXvec.X, BoundingBoxXvec.Y, BoundingBoxXvec.Z), new Point3D(BoundingBoxYvec.X, BoundingBoxYvec.Y, BoundingBoxYvec.Z), biggest_level_elevation, TextSanitizer.ApplyReplacements(vs.SheetNumber, StringTable.cxg(-417501159)))
            {
                Faces = all_ViewCompsits.Select(layout => ToViewInfo(layout)).ToList(),
                IsFixed = true,
                ViewId = TextSanitizer.ApplyReplacements(vs.Name, StringTable.cxg(-417501159)),
                SheetNumber = Name,
                Origin2 = UnitConverter.ToUVBox(UnitConverter.FeetToMetres(titleBlockBounds))
            };
        }

        /// <summary>
        /// Copies a layout into a mesh face: the view's UniqueId and name, the sheet rectangle, and
        /// the model origin and axes. Selection becomes IsVisible.
        /// </summary>
        public static TexturedMesh.MeshFace ToViewInfo(SheetViewport layout)
        {
            TexturedMesh.MeshFace face = new TexturedMesh.MeshFace();
            face.Id = layout.view.UniqueId;
            face.Label = layout.view.Name;
            face.IsVisible = layout.isSelected;
            face.UvFirst = new Double2(layout.minCorner.U, layout.minCorner.V);
            face.UvSecond = new Double2(layout.maxCorner.U, layout.maxCorner.V);
            face.PositionA = new Point3D(layout.origin.X, layout.origin.Y, layout.origin.Z);
            face.PositionB = new Point3D(layout.uAxis.X, layout.uAxis.Y, layout.uAxis.Z);
            face.PositionC = new Point3D(layout.vAxis.X, layout.vAxis.Y, layout.vAxis.Z);
            return face;
        }

        /// <summary>
        /// Layout of one plan-like viewport. Inside SheetViewports this nested class hides the
        /// outer SheetViewport type that the rest of ExportUtilities uses for exported drawings.
        /// </summary>
        public sealed class SheetViewport
        {
            public Viewport viewport;
            public View view;
            public bool isSelected;
            public UV minCorner;
            public UV maxCorner;
            public XYZ origin;
            public XYZ uAxis;
            public XYZ vAxis;

            /// <summary>
            /// Area of the inset sheet rectangle in square metres, used to choose the largest
            /// viewport.
            /// </summary>
            public double GetArea()
            {
                return (maxCorner.U - minCorner.U) * (maxCorner.V - minCorner.V);
            }
        }

        /// <summary>
        /// One listed viewport with its view, plan-like flag and size measure; area is -1 unless
        /// GetSheetViewports sorted the list.
        /// </summary>
        public sealed class ViewportInfo
        {
            public Viewport viewport;
            public View view;
            public int viewportId;
            public bool isPlanView;
            public double area;
        }
    }

    /// <summary>
    /// Holds the bound curves of one door's plan symbol between extraction and segment writing.
    /// </summary>
    public sealed class CurveSet
    {
        internal List<Curve> curves;
    }
}
