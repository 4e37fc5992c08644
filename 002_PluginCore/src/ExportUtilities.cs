/*
 * Exports Revit views, sheets and 3D views into files for an upload package, and records a
 * descriptor for each file written. ExportHandler receives the upload callbacks. ExportModelFile
 * writes the geometry and creates ExportOptions and IdMap, which OnModelPartStarted and
 * OnIfcFileStarted later read. ExportDrawingFile runs ExportDrawing, and the hash and state
 * entries it sets decide whether a drawing is kept. Drawings come from ViewExporter or
 * SheetViewports, get labels from AddElementLabels and become archives; grids, door curves, rooms
 * and element parameters go to separate XML files. File names come from GetUniqueFileName, whose
 * per-view numbers live in static state shared by every export in the process.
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
using BIM.IFC.Export.UI;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

/// <summary>
/// Static export helpers plus the nested exporter, handler and sheet classes; apart from the view
/// numbering fields below, the helpers keep no state between calls.
/// </summary>
internal sealed class ExportUtilities
{
    /// <summary>
    /// Next number handed to a view that has none yet. It only grows, so a number is never given to
    /// two views while the process runs, whatever folder they are exported to.
    /// </summary>
    private static int nextViewIndex = 1;
    /// <summary>
    /// Number already given to each view, looked up with the View type's own equality. Exporting
    /// the same view again reuses its number, so all files for that view share one base name.
    /// Nothing here removes entries.
    /// </summary>
    internal static Dictionary<View, int> ViewIndices = new Dictionary<View, int>();

    /// <summary>
    /// Keeps a-z A-Z 0-9 . , _ and replaces anything else with '-'.
    /// </summary>
    public static string SanitizeFileName(string name)
    {
        string result = "";
        // Builds the result one char at a time. ASCII letters, digits and the three listed marks
        // pass; spaces, slashes and accented letters become '-', so "Plan A/1" gives "Plan-A-1".
        // An empty name gives an empty string, and a null name throws as soon as the loop starts.
        foreach (char c in name)
        {
            result +=
                (c >= 'a' && c <= 'z') ||
                (c >= 'A' && c <= 'Z') ||
                (c >= '0' && c <= '9') ||
                c == '.' || c == ',' || c == '_'
                ? c : '-';
        }
        return result;
    }

    /// <summary>
    /// Returns a file name for the view that does not exist yet in the folder.
    /// </summary>
    internal static string GetUniqueFileName(View view, string exportFolder, string extension)
    {
        int token;
        // The view's number is fixed on first use: the first view seen gets 1, the second 2, and
        // so on, independent of folder or extension.
        if (!ViewIndices.TryGetValue(view, out token))
        {
            token = nextViewIndex++;
            ViewIndices.Add(view, token);
        }
        string base_ = token.ToString();
        int id = 0;
        string result = base_;
        // Probes the folder until a name is free: the bare number first, then the number, a fixed
        // string and 0, 1, 2 and so on. For example, when "1" plus the extension already exists,
        // the next candidate is the number, the fixed string and 0.
        while (File.Exists(Path.Combine(exportFolder, result + extension)))
            result = base_ + StringResolver.Decode(344077214) + (id++).ToString();
        // The name carries the extension but no folder; callers join it with exportFolder
        // themselves before writing.
        return result + extension;
    }

    private static ShapeContainer ExportSheet(Document doc, byte[] salt, string exportFolder, ViewSheet sheet, int? viewportId, string drawingName, out Level drawingLevel, bool levelsAllowed)
    {
        // The sheet's file name comes from its view number, so the same sheet keeps its base name
        // across calls.
        string fileName = GetUniqueFileName(sheet, exportFolder, StringResolver.Decode(344089611));

        // CreateSheetDrawing writes the sheet file and returns the drawing with one frame item per
        // plan-like viewport. drawingLevel is set there only when levels are allowed and a
        // viewport is selected.
        ShapeContainer ex = SheetViewports.CreateSheetDrawing(doc, exportFolder, fileName, sheet, salt, viewportId, drawingName, out drawingLevel, levelsAllowed);
        // Labels are added after the frames exist, because labelling on a sheet projects each
        // point through the container item of its placed view.
        AddElementLabels(ex, doc, sheet, salt);

        return ex;
    }

    private static MapAnnotation ExportPlanFile(Document doc, byte[] salt, string exportFolder, View view)
    {
        string fileName = GetUniqueFileName(view, exportFolder, StringResolver.Decode(344090301));

        // Plan files go through DWG options; the labels then use the returned drawing's local
        // mapping.
        MapAnnotation ex = ViewExporter.ExportDwg(doc, exportFolder, fileName, view, salt);
        AddElementLabels(ex, doc, view, salt);

        return ex;
    }

    private static MapAnnotation ExportViewFile(Document doc, byte[] salt, string exportFolder, View view)
    {
        string fileName = GetUniqueFileName(view, exportFolder, StringResolver.Decode(344089611));

        // Starts from A1 without object data. The block below may switch to A0 and picks the
        // orientation from the view outline.
        var options = new DWFXExportOptions();
        options.CropBoxVisible = false;
        options.ExportingAreas = true;
        options.ExportObjectData = false;
        options.ImageFormat = DWFImageFormat.Lossless;
        options.StopOnError = false;
        options.PaperFormat = ExportPaperFormat.ISO_A1;

        // Any failure while reading or converting the outline is swallowed, which leaves A1 and
        // the orientation the options already had.
        try
        {
            BoundingBoxUV outline = UnitConversion.FeetToMeters(view.Outline);
            UV size = outline.Max - outline.Min;
            // Switches to A0 when the longer outline side exceeds 0.84 m. For example, an outline
            // of 0.9 m by 0.5 m gives A0 in landscape, and one of 0.6 m by 0.8 m stays A1 in
            // portrait.
            if (Math.Max(size.U, size.V) > 0.84)
                options.PaperFormat = ExportPaperFormat.ISO_A0;
            // Portrait is chosen only when the U extent is strictly smaller than the V extent; a
            // square outline stays landscape.
            options.PortraitLayout = Math.Abs(size.U) < Math.Abs(size.V);
        }
        catch
        {
        }

        MapAnnotation ex = ViewExporter.ExportView(doc, exportFolder, fileName, view, salt, options);
        // View drawings are marked hidden after export, as CreateSheetDrawing also does for
        // sheets.
        ex.IsHidden = true;
        AddElementLabels(ex, doc, view, salt);

        return ex;
    }

    private static void ExportDwfCopy(View view, string dwfFolder, string filename)
    {
        // Uses the same A1 defaults as ExportViewFile but without the outline-based paper choice.
        // The drawing record that ExportView returns is dropped; only the written file matters to
        // the caller.
        var options = new DWFExportOptions();
        options.CropBoxVisible = false;
        options.ExportingAreas = true;
        options.ExportObjectData = false;
        options.ImageFormat = DWFImageFormat.Lossless;
        options.StopOnError = false;
        options.PaperFormat = ExportPaperFormat.ISO_A1;

        ViewExporter.ExportView(view.Document, dwfFolder, filename, view, new byte[8], options);
    }

    private static DefaultNameProvider ExportGridLines(Document doc, View view, MapAnnotation drawing, string exportFolder, View fileView)
    {
        // For a sheet the caller passes the sheet as fileView, so the grid file takes the sheet's
        // number while the grids themselves are read from the placed view.
        string fileName = GetUniqueFileName(fileView ?? view, exportFolder, StringResolver.Decode(344089655));
        DefaultNameProvider result = new DefaultNameProvider(fileName);

        XDocument xdoc = new XDocument();

        XElement root = new XElement(StringResolver.Decode(344089639));
        xdoc.Add(root);

        // Only grids visible in the view are collected. Curved grids are skipped, since only two
        // endpoints are written for each grid.
        foreach (Grid gr in new FilteredElementCollector(doc, view.Id).OfClass(typeof(Grid)).OfType<Grid>())
        {
            if (gr.IsCurved)
                continue;

            XYZ cPoint1 = gr.Curve.GetEndPoint(0);
            XYZ cPoint2 = gr.Curve.GetEndPoint(1);
            // Endpoints are mapped into the drawing's own 2D frame with ToLocalPoint, so the XML
            // coordinates line up with the exported drawing rather than with the model.
            Double2 localPoint1 = drawing.ToLocalPoint(new Vector3D(cPoint1.X, cPoint1.Y, cPoint1.Z));
            Double2 localPoint2 = drawing.ToLocalPoint(new Vector3D(cPoint2.X, cPoint2.Y, cPoint2.Z));
            // Invariant culture keeps the decimal mark the same on every machine. Each point is
            // written as X, then a fixed string, then Y.
            string start = localPoint1.X.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture)
                + StringResolver.Decode(344073742) + localPoint1.Y.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture);
            string end = localPoint2.X.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture)
                + StringResolver.Decode(344073742) + localPoint2.Y.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture);

            XElement gridElement = new XElement(StringResolver.Decode(344089688));
            root.Add(gridElement);

            // Grid names go through TextSanitizer before they become attribute values.
            gridElement.SetAttributeValue(StringResolver.Decode(344077602), TextSanitizer.Sanitize(gr.Name, StringResolver.Decode(344074151)));
            gridElement.SetAttributeValue(StringResolver.Decode(344089669), start);
            gridElement.SetAttributeValue(StringResolver.Decode(344089713), end);
        }

        // The file is written even when no grid qualifies, leaving just the root element, so the
        // returned provider is never null.
        xdoc.Save(Path.Combine(exportFolder, fileName));
        return result;
    }

    private static void AddElementLabels(MapAnnotation drawing, Document doc, View view, byte[] salt)
    {
        // Maps view names to views; a later view with the same name replaces the earlier entry.
        Dictionary<string, View> viewMap = new Dictionary<string, View>();

        FilteredElementCollector viewCollector = new FilteredElementCollector(doc);
        viewCollector.OfClass(typeof(View));

        foreach (Element elementInView in viewCollector)
        {
            View candidate = elementInView as View;
            if (candidate == null)
                continue;

            viewMap[candidate.Name] = candidate;
        }

        // A sheet holds no model elements of its own, so labels are gathered from every view
        // placed on it. Each placed view serves both as the element source and as the view for
        // bounding boxes.
        if (view is ViewSheet)
        {
            foreach (ElementId vpid in ((ViewSheet)view).GetAllViewports())
            {
                var vp = doc.GetElement(vpid) as Viewport;
                View placedView = doc.GetElement(vp.ViewId) as View;

                // Viewports whose view id resolves to something other than a view are skipped.
                if (placedView != null)
                    AddElementLabels(drawing, doc, viewMap, placedView, placedView, salt);
            }
        }
        else
        {
            AddElementLabels(drawing, doc, viewMap, view, view, salt);
        }
    }

    private static void AddElementLabels(MapAnnotation drawing, Document doc, Dictionary<string, View> viewMap, View view, View labelView, byte[] salt)
    {
        try
        {
            // Walks every element visible in the view.
            FilteredElementCollector collector = new FilteredElementCollector(doc, view.Id);
            Options geoOpt = new Options();
            geoOpt.ComputeReferences = true;
            geoOpt.IncludeNonVisibleObjects = true;
            geoOpt.View = labelView;

            foreach (Element element in collector)
            {
                // Keeps only elements whose runtime type is exactly Element. Any subclass, such as
                // a wall or a family instance, is skipped.
                if (element.GetType() != typeof(Element))
                    continue;

                // Reads the referenced element id from one built-in parameter and falls back to a
                // second one. Elements with neither parameter are skipped, and so are references
                // that resolve to no element.
                Parameter parameter = element.get_Parameter((BuiltInParameter)(-1140755));
                if (parameter == null)
                    parameter = element.get_Parameter((BuiltInParameter)(-1152380));
                if (parameter == null)
                    continue;

                Element referenced = doc.GetElement(parameter.AsElementId());
                if (referenced == null)
                    continue;

                // The bounding box is taken in labelView; elements with no box in that view get no
                // label.
                BoundingBoxXYZ box = element.get_BoundingBox(labelView);
                if (box == null)
                    continue;

                // The label sits at the box centre; for example, a box from (0,0,0) to (4,2,6)
                // feet gives (2,1,3).
                XYZ center = (box.Min + box.Max) * 0.5;
                Vector3D point = new Vector3D(center.X, center.Y, center.Z);
                Double2 localPoint = drawing.ToLocalPoint(point);

                // For sheet drawings, the container item whose Id equals the label view's unique
                // id projects the point through that viewport with ProjectPoint. Without such an
                // item the plain ToLocalPoint result is kept.
                ShapeContainer container = drawing as ShapeContainer;
                if (container != null && container.Items != null)
                {
                    ShapeContainer.ShapeItem item = container.Items.FirstOrDefault(i => i.Id == labelView.UniqueId);
                    if (item != null)
                        localPoint = container.ProjectPoint(point, item);
                }

                // The label text is the referenced element's unique id, not the id of the element
                // that carries the label.
                drawing.Labels.Add(new MapAnnotation.ElementLabel
                {
                    Text = referenced.UniqueId,
                    X = localPoint.X,
                    Y = localPoint.Y,
                    Reference = StringResolver.Decode(344089727)
                });
            }
        }
        catch (Exception ex)
        {
            // An exception ends labelling for this view. Labels added before it stay on the
            // drawing, and the failure is logged with the view name.
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344089705) + view.Name + StringResolver.Decode(344080250) + ex.Message, null, true, true);
        }
    }

    public static CommandTitles ExportInstanceCurves(Document doc, string exportFolder, ElementIndexMap indexMap, View view, Vector3D offset, out int failureCount)
    {
        // Counts doors whose entry failed after their geometry was read; doors skipped earlier are
        // not counted.
        failureCount = 0;

        // Collects door instances in the view that are not marked invisible.
        List<FamilyInstance> instances = new FilteredElementCollector(doc, view.Id)
            .OfCategory(BuiltInCategory.OST_Doors)
            .WhereElementIsNotElementType()
            .ToElements()
            .OfType<FamilyInstance>()
            .Where(fi => !fi.Invisible)
            .ToList();

        XElement elementsXml = new XElement(StringResolver.Decode(344066185));
        // Floor plans are fetched once and then searched per door for a plan on that door's level.
        List<View> planViews = RevitDocumentHelpers.GetPrintableViews<View>(doc, new ViewType?(ViewType.FloorPlan));

        foreach (FamilyInstance instance in instances)
        {
            try
            {
                int index;
                // Doors without an index in indexMap are skipped; the false argument means the
                // lookup does not add them.
                if (!indexMap.TryGetIndex(instance, out index, false))
                    continue;

                CurveSet curveSet = null;
                try
                {
                    // Geometry is read in a floor plan of the door's own level, so the curves come
                    // as drawn in that plan. Doors with no such plan are skipped.
                    View levelView = planViews.FirstOrDefault(v => v.GenLevel.Id.IntegerValue == instance.LevelId.IntegerValue);
                    if (levelView == null)
                        continue;

                    Options options = new Options();
                    options.IncludeNonVisibleObjects = false;
                    options.ComputeReferences = false;
                    options.View = levelView;

                    GeometryElement geometry = instance.get_Geometry(options);
                    List<Curve> curves = new List<Curve>();
                    foreach (GeometryObject geometryObject in geometry)
                    {
                        // Only the symbol geometry of each GeometryInstance gives curves; other
                        // top-level objects are passed over.
                        if (!(geometryObject is GeometryInstance))
                            continue;
                        // Only bound curves are kept, because both endpoints of each curve are
                        // read later.
                        curves.AddRange((geometryObject as GeometryInstance).SymbolGeometry
                            .Where(g => g is Curve && (g as Curve).IsBound)
                            .Select(g => (Curve)g)
                            .ToList());
                    }

                    // A door without any such curve produces no entry.
                    if (curves.Count < 1)
                        continue;

                    curveSet = new CurveSet();
                    curveSet.Curves = curves;
                }
                catch
                {
                    // A failure while finding the plan or reading the geometry skips the door
                    // without adding to failureCount; only errors after this block are counted.
                    continue;
                }

                if (curveSet == null)
                    continue;

                // Heights come from the model bounding box, not from the view box.
                BoundingBoxXYZ box = instance.get_BoundingBox(null);

                XElement instanceXml = new XElement(StringResolver.Decode(344089835));
                instanceXml.Add(new XAttribute(StringResolver.Decode(344066208), index));
                instanceXml.Add(new XAttribute(StringResolver.Decode(344066496), instance.UniqueId));

                // Bottom and top are stored in metres relative to offset.Y, which acts as the
                // vertical offset here. For example, a box from 0 to 7 ft with offset.Y = 1 gives
                // -1 and 2.1336 - 1 = 1.1336.
                double height = UnitConversion.FeetToMeters(box.Min.Z) - offset.Y;
                instanceXml.Add(new XAttribute(StringResolver.Decode(344089360), height.ToString(StringResolver.Decode(344089644), UnitConversion.NumberFormat)));
                height = UnitConversion.FeetToMeters(box.Max.Z) - offset.Y;
                instanceXml.Add(new XAttribute(StringResolver.Decode(344089344), height.ToString(StringResolver.Decode(344089644), UnitConversion.NumberFormat)));

                // Symbol geometry is in the family's own coordinates, so the instance transform
                // moves each point into the model before conversion.
                Transform transform = instance.GetTransform();
                // The 2D shift takes offset.Z for X and offset.X for Y, matching the axis order
                // that the grid export also uses.
                Double2 shift = new Double2(offset.Z, offset.X);

                XElement shapes = new XElement(StringResolver.Decode(344089392));
                // Lines and arcs are written; any other curve type is left out without a failure.
                foreach (Curve curve in curveSet.Curves)
                {
                    Line line = curve as Line;
                    if (line != null)
                    {
                        shapes.Add(CreateLine(line, transform, shift).ToXml(false));
                        continue;
                    }

                    Arc arc = curve as Arc;
                    if (arc != null)
                        shapes.Add(CreateArc(arc, transform, shift).ToXml(false));
                }

                instanceXml.Add(shapes);
                elementsXml.Add(instanceXml);
            }
            catch
            {
                // A failure while building the entry counts once and moves on to the next door;
                // the half-built entry is never added.
                failureCount++;
            }
        }

        // With no door entries no file is written and null is returned, so the caller adds nothing
        // to the package.
        if (!elementsXml.Elements().Any())
            return null;

        XDocument xdoc = new XDocument();
        XElement root = new XElement(StringResolver.Decode(344089376));
        root.SetAttributeValue(StringResolver.Decode(344089389), StringResolver.Decode(344066789));
        root.SetAttributeValue(StringResolver.Decode(344066734), StringResolver.Decode(344089439));
        xdoc.Add(root);
        root.Add(elementsXml);

        // The file name is fixed rather than numbered, so a second call into the same folder
        // overwrites the first file.
        string fileName = StringResolver.Decode(344089419);
        xdoc.Save(Path.Combine(exportFolder, fileName));
        return new CommandTitles(fileName);
    }

    /// <summary>
    /// Turns an arc into a 2D shape in the export plane, applying the same transform, shift and
    /// axis swap as CreateLine.
    /// </summary>
    private static ArcShape CreateArc(Arc arc, Transform transform, Double2 shift)
    {
        XYZ center = arc.Center;
        XYZ start = arc.GetEndPoint(0);
        XYZ end = arc.GetEndPoint(1);
        // Revit arcs run counterclockwise about their normal. When the normal points down,
        // swapping the ends describes the same arc counterclockwise about +Z.
        if (arc.Normal.Z < 0d)
        {
            XYZ swap = end;
            end = start;
            start = swap;
        }

        // Points are moved into model space by the instance transform, then converted from feet to
        // metres.
        start = UnitConversion.FeetToMeters(transform.OfPoint(start));
        end = UnitConversion.FeetToMeters(transform.OfPoint(end));
        center = UnitConversion.FeetToMeters(transform.OfPoint(center));

        // The shift is added in the XY plane, then each point (x, y) becomes (y, -x), a quarter
        // turn clockwise; for example, (3, 1) becomes (1, -3).
        Double2 centerPoint = new Double2(center.X, center.Y) + shift;
        Double2 startPoint = new Double2(start.X, start.Y) + shift;
        Double2 endPoint = new Double2(end.X, end.Y) + shift;

        return new ArcShape(new Double2(startPoint.Y, -startPoint.X), new Double2(endPoint.Y, -endPoint.X), new Double2(centerPoint.Y, -centerPoint.X), 0, 0, null);
    }

    private static LineShape CreateLine(Line line, Transform transform, Double2 shift)
    {
        XYZ start = line.GetEndPoint(0);
        XYZ end = line.GetEndPoint(1);

        start = UnitConversion.FeetToMeters(transform.OfPoint(start));
        end = UnitConversion.FeetToMeters(transform.OfPoint(end));

        Double2 startPoint = new Double2(start.X, start.Y) + shift;
        Double2 endPoint = new Double2(end.X, end.Y) + shift;

        // The same mapping as CreateArc, without the direction check, since a line needs no
        // orientation.
        return new LineShape(new Double2(startPoint.Y, -startPoint.X), new Double2(endPoint.Y, -endPoint.X), 0, 0, null);
    }

    private static DescriptorItem ExportGrids(Document doc, string exportFolder, byte[] salt, Vector3D offset)
    {
        // All grids in the model are grouped by name, so that CreateGridsElement can drop names
        // used by more than one grid.
        List<IGrouping<string, Grid>> gridGroups = new FilteredElementCollector(doc)
            .OfClass(typeof(Grid))
            .Cast<Grid>()
            .GroupBy(g => g.Name)
            .ToList();

        // Levels are sorted by elevation, so the first entry is the lowest level and the last the
        // highest.
        IList<Level> levels = new FilteredElementCollector(doc)
            .OfClass(typeof(Level))
            .Cast<Level>()
            .OrderBy(l => l.Elevation)
            .ToList();

        // Nothing is written unless there is at least one grid and one level.
        if (!gridGroups.Any() || !levels.Any())
            return null;

        // A fixed file name, so a later export into the same folder overwrites this file.
        string fileName = StringResolver.Decode(344089780);
        DescriptorItem result = new DescriptorItem(fileName);

        XElement gridsXml = CreateGridsElement(doc, gridGroups, levels, salt, offset);

        XDocument xdoc = new XDocument();
        XElement root = new XElement(StringResolver.Decode(344089771));
        xdoc.Add(root);
        root.Add(gridsXml);

        xdoc.Save(Path.Combine(exportFolder, fileName));
        return result;
    }

    private static XElement CreateGridsElement(Document doc, IEnumerable<IGrouping<string, Grid>> gridGroups, IList<Level> levels, byte[] salt, Vector3D offset)
    {
        XElement result = new XElement(StringResolver.Decode(344089812));

        // levels is already sorted, so the first entry is the lowest level; an empty list returns
        // null before anything is built.
        Level lowestLevel = levels.FirstOrDefault();
        if (lowestLevel == null)
            return null;

        XElement levelXml = CreateLevelElement(salt, lowestLevel, 0);

        foreach (IGrouping<string, Grid> group in gridGroups)
        {
            // A name shared by two or more grids is ambiguous, and the whole group is skipped.
            if (group.Count() > 1)
                continue;

            Grid grid = group.FirstOrDefault();
            if (grid != null && !grid.IsCurved)
            {
                XYZ start = UnitConversion.FeetToMeters(grid.Curve.GetEndPoint(0));
                XYZ end = UnitConversion.FeetToMeters(grid.Curve.GetEndPoint(1));
                // Moves the point into the exported frame: X becomes -(x + offset.Z) and Y becomes
                // y + offset.X. For example, an end at x = 10 ft (3.048 m) with offset.Z = 1 gives
                // X = -4.048.
                start = new XYZ(-(start.X + offset.Z), start.Y + offset.X, start.Z);
                end = new XYZ(-(end.X + offset.Z), end.Y + offset.X, end.Z);

                // The text puts the new Y first and the new X second, the reverse of
                // ExportGridLines, which writes X then Y.
                string startText = start.Y.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture)
                    + StringResolver.Decode(344073742) + start.X.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture);
                string endText = end.Y.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture)
                    + StringResolver.Decode(344073742) + end.X.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture);

                XElement lineXml = new XElement(StringResolver.Decode(344089688));
                levelXml.Add(lineXml);

                lineXml.SetAttributeValue(StringResolver.Decode(344077602), TextSanitizer.Sanitize(grid.Name, StringResolver.Decode(344074151)));
                lineXml.SetAttributeValue(StringResolver.Decode(344089669), startText);
                lineXml.SetAttributeValue(StringResolver.Decode(344089713), endText);
            }
        }

        // Every grid line goes under the lowest level's element.
        result.Add(levelXml);

        Level highestLevel = levels.LastOrDefault();
        // The highest level is added as a second element without grid lines, and only when it
        // differs from the lowest. With a single level, one level element is written.
        if (highestLevel != null && highestLevel.UniqueId != lowestLevel.UniqueId)
            result.Add(CreateLevelElement(salt, highestLevel, 0));

        return result;
    }

    private static XElement CreateLevelElement(byte[] salt, Level level, byte reserved)
    {
        XElement result = new XElement(StringResolver.Decode(344089639));

        // The level id is a salted hash of its unique id, not the raw id.
        string levelId = RevitDocumentHelpers.HashWithSalt(level.UniqueId, salt);
        result.Add(new XAttribute(StringResolver.Decode(344066496), levelId));

        // Elevation is written in metres with invariant culture.
        double elevation = UnitConversion.FeetToMeters(level.Elevation);
        string elevationText = elevation.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture);
        result.Add(new XAttribute(StringResolver.Decode(344066382), elevationText));

        return result;
    }

    public static PluginDescriptor ExportViewXml(Document doc, byte[] salt, string exportFolder, ElementIndexMap indexMap, View view, CylinderPairIndex pairIndex)
    {
        // Writes to a fixed file name in exportFolder and returns a descriptor for that same name.
        string path = Path.Combine(exportFolder, StringResolver.Decode(344089840));
        // A new writer on each call, since a ViewDataWriter can build only once.
        ViewDataWriter writer = new ViewDataWriter(doc, pairIndex);
        writer.Build(indexMap, view, salt, doc).Save(path);
        return new PluginDescriptor(StringResolver.Decode(344089840));
    }

    private static string GetElementLabel(Element elm)
    {
        string elmType;

        try
        {
            // Uses the family parameter's display value. For example, family "Door" and element
            // name "900x2100" give "Door", a fixed string, then "900x2100".
            string familyName = elm.get_Parameter(BuiltInParameter.ELEM_FAMILY_PARAM).AsValueString();

            // When the family name equals the element name or is empty, the name alone is used so
            // that it is not repeated.
            if (elm.Name.Equals(familyName) || string.IsNullOrEmpty(familyName))
                elmType = elm.Name;
            else
                elmType = string.Concat(familyName, StringResolver.Decode(344080250), elm.Name);
        }
        catch (Exception)
        {
            // Any failure, such as a missing family parameter, falls back to the element name.
            elmType = elm.Name;
        }

        return elmType;
    }

    private static TaggedValue ExportRooms(Document doc, byte[] salt, string exportFolder, string entryId, Dictionary<int, string> lookup, string label, out double scaleFactor, out string name, out int roomCount, out int elementCount, XYZ offset)
    {
        // The writer collects rooms while RoomFileExporter walks the document. Its counters are
        // read only after Export has run, and SaveDocument then writes the file and returns its
        // descriptor.
        RoomFileExporter.RoomXmlWriter writer = new RoomFileExporter.RoomXmlWriter(exportFolder, StringResolver.Decode(344089792), salt, entryId, lookup, label);
        RoomFileExporter.Export(doc, writer, offset);
        scaleFactor = writer.GetScaleFactor();
        name = writer.GetName();
        roomCount = writer.RoomCount;
        elementCount = writer.GetElementCount();
        return writer.SaveDocument();
    }

    /// <summary>
    /// Builds the XML for the elements seen in one view, with their parameters, plus lookup tables
    /// for the codes those parameters refer to.
    /// </summary>
    private sealed class ViewDataWriter
    {
        private Document document;
        /// <summary>
        /// Set once Build succeeds; a second Build throws.
        /// </summary>
        private bool built;
        private CylinderPairIndex pairIndex;
        /// <summary>
        /// Elements to write: view elements from CollectElements, followed by their types from
        /// AddElementTypes.
        /// </summary>
        private List<Element> elements = new List<Element>();
        /// <summary>
        /// The lookup tables are filled lazily by the GetIndex overloads while elements are
        /// written.
        /// </summary>
        private Dictionary<StorageType, int> storageTypes = new Dictionary<StorageType, int>();
        private Dictionary<int, Autodesk.Revit.DB.Category> categories = new Dictionary<int, Autodesk.Revit.DB.Category>();
        private Dictionary<DisplayUnitType, int> unitTypes = new Dictionary<DisplayUnitType, int>();
        private Dictionary<BuiltInParameterGroup, int> parameterGroups = new Dictionary<BuiltInParameterGroup, int>();

        public ViewDataWriter(Document document, CylinderPairIndex pairIndex)
        {
            this.document = document;
            this.pairIndex = pairIndex;
        }

        public XDocument Build(ElementIndexMap indexMap, View view, byte[] salt, Document doc)
        {
            // The writer is single-use; rebuilding would also append to the same elements list.
            if (built)
                throw new Exception(StringResolver.Decode(344066130));

            // Types are added after the view's elements, so both kinds are written.
            CollectElements(view);
            AddElementTypes();

            // Elements are written before the lookups because writing them is what fills the
            // lookup tables; swapping these calls would write empty tables.
            XElement elementsXml = WriteElements(indexMap, view, doc);
            XElement lookupsXml = WriteLookups();

            XDocument xdoc = new XDocument();
            XElement root = new XElement(StringResolver.Decode(344066699));
            xdoc.Add(root);
            // The lookups come first in the file even though they are built last.
            root.Add(lookupsXml);
            root.Add(elementsXml);

            built = true;
            return xdoc;
        }

        private XElement WriteLookups()
        {
            XElement result = new XElement(StringResolver.Decode(344066124));
            result.Add(WriteLookup(categories));
            result.Add(WriteLookup(storageTypes, null));
            result.Add(WriteLookup(unitTypes, null));
            result.Add(WriteLookup(parameterGroups, StringResolver.Decode(344066168)));
            return result;
        }

        /// <summary>
        /// Category items carry the category name and use the category id as the value.
        /// </summary>
        private XElement WriteLookup(Dictionary<int, Autodesk.Revit.DB.Category> lookup)
        {
            XElement result = new XElement(StringResolver.Decode(344066148));
            result.Add(new XAttribute(StringResolver.Decode(344077602), typeof(Autodesk.Revit.DB.Category).Name.ToLower()));

            foreach (KeyValuePair<int, Autodesk.Revit.DB.Category> pair in lookup)
            {
                XElement item = new XElement(StringResolver.Decode(344066193));
                item.Add(new XAttribute(StringResolver.Decode(344066201), pair.Value.Name.ToString()));
                item.Add(new XAttribute(StringResolver.Decode(344066727), pair.Key));
                result.Add(item);
            }

            return result;
        }

        private XElement WriteLookup<T>(Dictionary<T, int> lookup, string name)
        {
            XElement result = new XElement(StringResolver.Decode(344066148));
            // Without a name the lookup takes the key type's name in lower case, for example
            // "storagetype".
            string lookupName = name ?? typeof(T).Name.ToLower();
            result.Add(new XAttribute(StringResolver.Decode(344077602), lookupName));

            foreach (KeyValuePair<T, int> pair in lookup)
            {
                XElement item = new XElement(StringResolver.Decode(344066193));
                object key = pair.Key;
                // Parameter groups get their localized label plus the enum name in a separate
                // attribute. Other keys use ToString, which gives the enum member name.
                if (key is BuiltInParameterGroup)
                {
                    BuiltInParameterGroup group = (BuiltInParameterGroup)key;
                    item.Add(new XAttribute(StringResolver.Decode(344066201), LabelUtils.GetLabelFor(group)));
                    item.Add(new XAttribute(StringResolver.Decode(344066177), pair.Key.ToString()));
                }
                else
                {
                    item.Add(new XAttribute(StringResolver.Decode(344066201), pair.Key.ToString()));
                }
                // The value is the code that the element attributes refer to.
                item.Add(new XAttribute(StringResolver.Decode(344066727), pair.Value));
                result.Add(item);
            }

            return result;
        }

        private XElement WriteElements(ElementIndexMap indexMap, View view, Document doc)
        {
            // One counter per kind of failure; each failure is counted, and writing goes on with
            // the next parameter or element.
            int unitErrors = 0;
            int storageErrors = 0;
            int valueErrors = 0;
            int parameterErrors = 0;
            int elementErrors = 0;
            int groupErrors = 0;

            XElement result = new XElement(StringResolver.Decode(344066185));

            foreach (Element element in elements)
            {
                try
                {
                    // The element node brings the label, ids, category, index and type id from
                    // ElementNode.
                    XElement elementXml = new ElementNode(element, indexMap).GetFormAsXElement();

                    // Each element gets an extra parameter-like child that holds its ExportUtils
                    // export id, with fixed storage and group codes.
                    XElement idXml = new XElement(StringResolver.Decode(344066242));
                    idXml.Add(new XAttribute(StringResolver.Decode(344066201), StringResolver.Decode(344066250)));
                    idXml.Add(new XAttribute(StringResolver.Decode(344066292), 3));
                    idXml.Add(new XAttribute(StringResolver.Decode(344066272), ExportIdHelper.Format(ExportUtils.GetExportId(doc, element.Id))));
                    idXml.Add(new XAttribute(StringResolver.Decode(344066280), -5000100));
                    elementXml.Add(idXml);

                    // When a pair index exists and knows the element id, its key is added as an
                    // attribute.
                    string pairKey = pairIndex != null ? pairIndex.LookupKey(element.Id.IntegerValue) : null;
                    if (pairKey != null)
                        elementXml.Add(new XAttribute(StringResolver.Decode(344069910), pairKey));

                    foreach (Parameter parameter in element.Parameters)
                    {
                        try
                        {
                            string name = RevitDocumentHelpers.SanitizeXmlText(parameter.Definition.Name);
                            // Parameters with an empty sanitized name, or with no value, are
                            // skipped.
                            if (string.IsNullOrEmpty(name) || !parameter.HasValue)
                                continue;

                            // Parameters larger than 1024 by GetParameterSize are skipped; that
                            // method decides how size is measured.
                            if (GetParameterSize(parameter) > 1024)
                                continue;

                            InternalDefinition definition = parameter.Definition as InternalDefinition;
                            // Hidden built-in parameters are skipped, except for one name that is
                            // kept even when hidden.
                            if (definition != null && !definition.Visible && name != StringResolver.Decode(344069916))
                                continue;

                            // These four names are never written.
                            if (name == StringResolver.Decode(344069948) || name == StringResolver.Decode(344069974) || name == StringResolver.Decode(344069952) || name == StringResolver.Decode(344070000))
                                continue;

                            XElement parameterXml = new XElement(StringResolver.Decode(344066242));
                            parameterXml.Add(new XAttribute(StringResolver.Decode(344066201), name));

                            try
                            {
                                // Storage code; if it fails, the parameter is still written
                                // without it.
                                parameterXml.Add(new XAttribute(StringResolver.Decode(344066292), GetIndex(parameter.StorageType)));
                            }
                            catch
                            {
                                storageErrors++;
                            }

                            if (parameter.StorageType == StorageType.Double)
                            {
                                try
                                {
                                    // A unit code is added only for doubles whose type is
                                    // unit-based.
                                    if (RevitDocumentHelpers.IsUnitBasedType(parameter))
                                        parameterXml.Add(new XAttribute(StringResolver.Decode(344069985), GetIndex(parameter.DisplayUnitType)));
                                }
                                catch
                                {
                                    unitErrors++;
                                }
                            }

                            try
                            {
                                // The display value is written, not the raw stored value; null
                                // becomes an empty string.
                                string value = RevitDocumentHelpers.SanitizeXmlText(RevitDocumentHelpers.GetParameterDisplayValue(parameter, element.Document));
                                if (value == null)
                                    value = string.Empty;

                                parameterXml.Add(new XAttribute(StringResolver.Decode(344066272), value));

                                if (parameter.StorageType == StorageType.Integer)
                                {
                                    try
                                    {
                                        int intValue;
                                        // An integer parameter whose display text is not a plain
                                        // integer, such as a word or a value with a suffix, is
                                        // retyped with the string code, so readers do not parse
                                        // the text as a number.
                                        if (!int.TryParse(value, out intValue))
                                            parameterXml.Attribute(StringResolver.Decode(344066292)).Value = GetIndex(StorageType.String).ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        ErrorLogger.GetInstance().Log(StringResolver.Decode(344069999) + name + StringResolver.Decode(344070016), ex, false, false);
                                    }
                                }

                                if (parameter.StorageType == StorageType.Double)
                                {
                                    try
                                    {
                                        double doubleValue;
                                        // double.TryParse uses the current culture. Display text
                                        // such as "1200 mm" always fails, and "1,5" can parse
                                        // differently by locale; a failure retypes the parameter
                                        // with the string code.
                                        if (!double.TryParse(value, out doubleValue))
                                            parameterXml.Attribute(StringResolver.Decode(344066292)).Value = GetIndex(StorageType.String).ToString();
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            catch
                            {
                                valueErrors++;
                            }

                            try
                            {
                                // Group code for the parameter's group.
                                parameterXml.Add(new XAttribute(StringResolver.Decode(344066280), GetIndex(parameter.Definition.ParameterGroup)));
                            }
                            catch
                            {
                                groupErrors++;
                            }

                            // Added even when some attributes above failed, so a parameter may
                            // lack its storage, unit or group attribute.
                            elementXml.Add(parameterXml);
                        }
                        catch
                        {
                            parameterErrors++;
                        }
                    }

                    result.Add(elementXml);
                }
                catch
                {
                    elementErrors++;
                }
            }

            return result;
        }

        private int GetIndex(Autodesk.Revit.DB.Category category)
        {
            // Null categories map to 0. Otherwise the category id is the code, and the first
            // category seen for an id is kept.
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
        /// Size in bytes or chars: 4 for integers and element ids, 8 for doubles, and the char
        /// count for strings. No storage, and strings without any text, return 1200, which is above
        /// the 1024 limit, so those are always skipped.
        /// </summary>
        private int GetParameterSize(Parameter parameter)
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
                        // The stored string is measured first and the display string second; for
                        // example, a 2000-char text returns 2000 and is skipped.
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
        /// The code for a key is its GetHashCode, which for these int-based enums is the integer
        /// value itself. The first call records it, and later calls return the same code.
        /// </summary>
        private int GetIndex<T>(Dictionary<T, int> lookup, T key)
        {
            if (!lookup.ContainsKey(key))
                lookup[key] = key.GetHashCode();
            return lookup[key];
        }

        private void CollectElements(View view)
        {
            // Candidates are the elements visible in the view; element types are left out here and
            // added by AddElementTypes.
            FilteredElementCollector collector = new FilteredElementCollector(document, view.Id);
            // Geometry is read in the view, so only what the view shows counts.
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
                // Elements without geometry, or whose geometry is not visible, are skipped.
                if (geometry == null || geometry.Visibility != Visibility.Visible)
                    continue;

                bool hasVisibleGeometry = false;
                // An element is kept once it has one visible object that is not a curve, such as a
                // solid or an instance. Elements made only of curves are left out.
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

        private void AddElementTypes()
        {
            Dictionary<int, Element> types = new Dictionary<int, Element>();
            foreach (Element element in elements)
            {
                // Each element's type is looked up; elements whose type id resolves to nothing are
                // skipped.
                Element type = document.GetElement(element.GetTypeId());
                if (type == null)
                    continue;

                // A type shared by several elements is kept once, keyed by id.
                if (!types.ContainsKey(type.Id.IntegerValue))
                    types[type.Id.IntegerValue] = type;
            }

            // Types are appended after the loop, because elements cannot change while the loop
            // enumerates it.
            foreach (KeyValuePair<int, Element> pair in types)
            {
                elements.Add(pair.Value);
            }
        }
    }

    public sealed class ViewExporter
    {
        public static double GetViewElevation(View v, bool forDisplay)
        {
            // Without a generating level, the height of the view origin in metres is returned.
            double heightOffset = UnitConversion.FeetToMeters(v.Origin.Z);
            if (v.GenLevel != null)
            {
                // With a level, its project elevation is used. For display, floor and ceiling
                // plans add 1.5 m and engineering plans 1.7 m; for example, a level at 10 ft gives
                // 3.048 + 1.5 = 4.548 m for a floor plan.
                double levelHeight = UnitConversion.FeetToMeters(v.GenLevel.ProjectElevation);

                if (forDisplay)
                {
                    if (v.ViewType == ViewType.FloorPlan)
                    {
                        levelHeight += 1.5;
                    }
                    else if (v.ViewType == ViewType.CeilingPlan)
                    {
                        levelHeight += 1.5;
                    }
                    else if (v.ViewType == ViewType.EngineeringPlan)
                    {
                        levelHeight += 1.7;
                    }
                }
                return levelHeight;
            }
            return heightOffset;
        }

        public static MapAnnotation ExportDwg(Document doc, string dwgFolder, string filename, View view, byte[] salt)
        {
            // DWG options with millimetre units, no shared coordinates and unmerged views; the
            // exported drawing record comes from ExportView.
            var options = new DWGExportOptions();
            options.Colors = (ExportColorMode)0;
            options.ExportingAreas = true;
            options.FileVersion = (ACADVersion)16;
            options.LineScaling = (LineScaling)0;
            options.MergedViews = false;
            options.SharedCoords = false;
            options.TargetUnit = ExportUnit.Millimeter;

            return ExportView(doc, dwgFolder, filename, view, salt, options);
        }

        public static MapAnnotation ExportView(Document doc, string folder, string filename, View view, byte[] salt, object options)
        {
            // The outline is scaled by view.Scale to model size; for example, an outline 0.5 m
            // wide on a 1:100 view gives 50 m.
            BoundingBoxUV outline = UnitConversion.FeetToMeters(view.Outline);
            outline.Min = outline.Min.Multiply(view.Scale);
            outline.Max = outline.Max.Multiply(view.Scale);

            XYZ origin = UnitConversion.FeetToMeters(view.Origin);
            // The origin's components along the right and up directions shift the outline, so the
            // bounds lie in the view plane's own coordinates rather than around the origin.
            double right = origin.DotProduct(view.RightDirection);
            double up = origin.DotProduct(view.UpDirection);

            BoundingBoxUV bounds = new BoundingBoxUV();
            bounds.Min = outline.Min + new UV(right, up);
            bounds.Max = outline.Max + new UV(right, up);

            XYZ viewDirection = view.ViewDirection.Normalize();
            // The origin is reduced to its part along the view direction, the depth of the view
            // plane; the in-plane part is already in the bounds.
            origin = origin.DotProduct(viewDirection) * viewDirection;

            // The options type picks the Export overload: DWG takes a list of view ids, DWFX and
            // DWF take a view set. Any other type throws before anything is written.
            if (options is DWGExportOptions)
            {
                List<ElementId> viewIds = new List<ElementId>();
                viewIds.Add(view.Id);
                doc.Export(folder, filename, viewIds, (DWGExportOptions)options);
            }
            else if (options is DWFXExportOptions)
            {
                ViewSet viewSet = new ViewSet();
                viewSet.Insert(view);
                doc.Export(folder, filename, viewSet, (DWFXExportOptions)options);
            }
            else if (options is DWFExportOptions)
            {
                ViewSet viewSet = new ViewSet();
                viewSet.Insert(view);
                doc.Export(folder, filename, viewSet, (DWFExportOptions)options);
            }
            else
            {
                throw new NotSupportedException();
            }

            // For views with a level, the offset from the view range is added to the level
            // elevation, both in metres, and replaces the origin height below.
            double? planHeight = RevitDocumentHelpers.GetPlanViewOffset(view, (PlanViewPlane)2);
            if (view.GenLevel != null && planHeight.HasValue)
                planHeight = UnitConversion.FeetToMeters(planHeight.Value) + UnitConversion.FeetToMeters(view.GenLevel.ProjectElevation);

            Bounds2D box = new Bounds2D(new Double2(bounds.Min.U, bounds.Min.V), new Double2(bounds.Max.U, bounds.Max.V));
            // Revit's Z-up (X, Y, Z) is reordered to (Y, Z, X) for the position and both axes, so
            // height becomes the second component. For example, origin (1, 2, 3) with no plan
            // height gives (2, 3, 1).
            Vector3D position = new Vector3D(origin.Y, planHeight.HasValue ? planHeight.Value : origin.Z, origin.X);
            Vector3D axisX = new Vector3D(view.RightDirection.Y, view.RightDirection.Z, view.RightDirection.X);
            Vector3D axisY = new Vector3D(view.UpDirection.Y, view.UpDirection.Z, view.UpDirection.X);
            double? levelElevation = view.GenLevel != null ? new double?(UnitConversion.FeetToMeters(view.GenLevel.ProjectElevation)) : null;

            MapAnnotation drawing = new MapAnnotation(filename, view.UniqueId, box, position, axisX, axisY, levelElevation);
            drawing.Title = drawing.Author = TextSanitizer.Sanitize(view.Name, StringResolver.Decode(344074151));
            // Level receives the view scale, and Subject the view type name.
            drawing.Level = view.Scale;
            drawing.Subject = view.ViewType.ToString();
            drawing.IsLocked = true;
            return drawing;
        }
    }

    /// <summary>
    /// Handles one upload. The base class calls these overrides per package, and they share
    /// ExportOptions and IdMap, which ExportModelFile creates and later callbacks read.
    /// </summary>
    public sealed class ExportHandler : UploadExporter
    {
        private Document document;
        /// <summary>
        /// Thread that set the document; GetDocument compares against it.
        /// </summary>
        private Thread documentThread;
        /// <summary>
        /// Element index map created by ExportModelFile and read later by the view XML and door
        /// curve exports.
        /// </summary>
        public ElementIndexMap ExportOptions;
        /// <summary>
        /// Pair index created by ExportModelFile from the upload offset and passed on to
        /// ViewDataWriter.
        /// </summary>
        public CylinderPairIndex IdMap;

        public ExportHandler(CADServiceCommandsCADProgramEnum program, string title, string folder, Document document, string tag = null) : base(program, title, folder, tag)
        {
            SetDocument(document);
        }

        public void SetDocument(Document document)
        {
            // SetDocument binds the document to the calling thread, so later GetDocument calls
            // have to come from that thread.
            documentThread = Thread.CurrentThread;
            this.document = document;
        }

        public Document GetDocument()
        {
            // A call from any other thread throws InvalidOperationException instead of touching
            // the document.
            if (Thread.CurrentThread != documentThread)
                throw new InvalidOperationException(StringResolver.Decode(344065342));

            return document;
        }

        public override void PrepareExport()
        {
            // Regenerates the model before export, so element geometry and parameters are up to
            // date.
            GetDocument().Regenerate();
        }

        public override void OnModelPartStarted(ExportPackage package, UploadSession session)
        {
            // Runs only once the package holds a model item, which ExportModelFile adds; the view
            // data needs the ExportOptions and IdMap filled there.
            if (package.Items.Exists(item => item is DimensionedItem))
            {
                ViewPortBinding binding = (ViewPortBinding)session;
                // Salt for hashed ids in the view XML, taken from the session.
                byte[] salt = session.GetExternalIdBytes();
                int? viewId = binding.GetActiveViewPortId();
                // The active viewport id has to resolve to a 3D view; otherwise nothing is
                // written.
                View3D view = viewId.HasValue ? GetDocument().GetElement(new ElementId(viewId.Value)) as View3D : null;
                if (view == null)
                    return;

                ErrorLogger.GetInstance().Log(StringResolver.Decode(344072109), null, false, true);
                FileNode viewData = ExportUtilities.ExportViewXml(GetDocument(), salt, package.OutputDirectory, ExportOptions, view, IdMap);
                package.Items.Add(viewData);
            }
        }

        public override void OnDrawingFileStarted(ExportPackage package, UploadSession session, PluginWeb_File file)
        {
            int viewId;
            // A missing or unparsable ViewID leaves viewId at 0.
            int.TryParse(file?.ViewID, out viewId);
            View view = GetDocument().GetElement(new ElementId(viewId)) as View;
            ViewSheet sheet = view as ViewSheet;

            // Grid lines need the drawing that ExportDrawing added to the package, for its local
            // mapping; without one nothing happens.
            MapAnnotation drawing = package.Items.FirstOrDefault(item => item is MapAnnotation) as MapAnnotation;
            if (drawing == null)
                return;

            if (sheet == null)
            {
                // Plain views read the grids from themselves.
                FileNode gridLines = ExportUtilities.ExportGridLines(GetDocument(), view, drawing, package.OutputDirectory, null);
                if (gridLines != null)
                {
                    package.Items.Add(gridLines);
                    // ExportGridLines never returns null, so this branch always adds the file and
                    // returns.
                    return;
                }
            }
            else if (file.ActiveViewPortID.HasValue)
            {
                // For a sheet with an active viewport, grids come from the placed view, but the
                // file is named after the sheet and mapped through the sheet drawing's
                // ToLocalPoint.
                Viewport viewport = (Viewport)GetDocument().GetElement(new ElementId(file.ActiveViewPortID.Value));
                View placedView = (View)GetDocument().GetElement(viewport.ViewId);
                DefaultNameProvider gridLines = ExportUtilities.ExportGridLines(GetDocument(), placedView, drawing, package.OutputDirectory, sheet);
                if (gridLines != null)
                    package.Items.Add(gridLines);
            }
        }

        public override void OnModelPartCompleted(ExportPackage package, UploadSession session)
        {
            try
            {
                // The whole body is guarded: failures are logged and never leave this callback.
                ViewPortBinding binding = (ViewPortBinding)session;
                int? viewId = binding.GetActiveViewPortId();
                View3D view = viewId.HasValue ? GetDocument().GetElement(new ElementId(viewId.Value)) as View3D : null;
                if (view == null)
                    return;

                if (package.Items.Exists(item => item is DimensionedItem))
                {
                    ErrorLogger.GetInstance().Log(StringResolver.Decode(344072138), null, false, true);
                    // The salt here is the UTF-8 bytes of the building's external id, while the
                    // other exports use session.GetExternalIdBytes().
                    byte[] salt = Encoding.UTF8.GetBytes(binding.UploadModel.Building.ExternalID);
                    // Grids are written only when a model item exists; a null from ExportGrids
                    // adds nothing.
                    DescriptorItem grids = ExportUtilities.ExportGrids(GetDocument(), package.OutputDirectory, salt, binding.UploadModel.Offset);
                    if (grids != null)
                        package.Items.Add(grids);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.GetInstance().Log(ex.Message, null, true, true);
            }
        }

        public override void OnIfcFileStarted(ExportPackage package, UploadSession session)
        {
            // Door curves are exported only alongside a model item, using the index map and offset
            // from that model export.
            if (package.Items.Exists(item => item is DimensionedItem))
            {
                ViewPortBinding binding = (ViewPortBinding)session;
                int? viewId = binding.GetActiveViewPortId();
                View3D view = viewId.HasValue ? GetDocument().GetElement(new ElementId(viewId.Value)) as View3D : null;
                if (view == null)
                    return;

                int failureCount;
                FileNode curves = ExportUtilities.ExportInstanceCurves(GetDocument(), package.OutputDirectory, ExportOptions, view, binding.UploadModel.Offset, out failureCount);
                // Per-door failures are only logged; the file still holds the doors that
                // succeeded.
                if (failureCount > 0)
                    ErrorLogger.GetInstance().Log(StringResolver.Decode(344068415) + failureCount.ToString() + StringResolver.Decode(344072188), null, false, true);

                if (curves != null)
                    package.Items.Add(curves);
            }
        }

        public override void OnModelFileStarted(ExportPackage package, UploadSession session)
        {
            ViewPortBinding binding = (ViewPortBinding)session;
            // The model state's flags: IsDirty marks a surroundings model, HasErrors a document
            // whose views carry rooms (BuildingUploadState.HasLayoutConflict).
            if (!binding.UploadModel.GetIsDirty())
            {
                if (binding.UploadModel.GetHasErrors())
                {
                    byte[] salt = session.GetExternalIdBytes();
                    // The offset is copied into a Revit XYZ for the room exporter.
                    XYZ offset = new XYZ(binding.UploadModel.Offset.X, binding.UploadModel.Offset.Y, binding.UploadModel.Offset.Z);
                    ErrorLogger.GetInstance().Log(StringResolver.Decode(344068856), null, false, true);

                    double scaleFactor;
                    string name;
                    int roomCount;
                    int elementCount;
                    // Writes the room file and reads back its name, room count and element count.
                    TaggedValue rooms = ExportUtilities.ExportRooms(GetDocument(), salt, package.OutputDirectory, binding.GetEntryId(), session.CreateLookup(), binding.GetLabel(), out scaleFactor, out name, out roomCount, out elementCount, offset);
                    package.Items.Add(rooms);
                    // The name is appended to the status text, and the counts are stored on the
                    // package as Revision and Generation.
                    state.Status += name;
                    package.Revision = roomCount;
                    package.Generation = elementCount;
                }
            }
        }

        public override PluginWeb_ExportResult ExportDrawingFile(ExportPackage package, UploadSession session, PluginWeb_File file)
        {
            byte[] salt = session.GetExternalIdBytes();
            // The three parts of this value name the view parameters used below for discipline and
            // sub-discipline.
            JoinedText parameterNames = session.GetSettingsStore();
            string hash = string.Empty;

            // The file must belong to the session's pririLor files, otherwise the export fails.
            if (!session.PririLorFiles.Exists(cadFile => cadFile.ExternalID == file.ExternalID))
                return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, SettingsCatalog.Translate(StringResolver.Decode(344071471)), state.Status, false, string.Empty);

            // ExportDrawing writes the files and sets hash. The checks below read the state it
            // updates, so it has to run first.
            ExportDrawing(file, package, session, parameterNames, salt, session.UploadModel.Origin, session.UploadModel.Scale, session.Drawings, ref hash);

            // A Guid in state.Values means ExportDrawing found the drawing empty or off the sheet;
            // the package gets no view key.
            if (state.Values.ContainsKey(file.Guid))
                return null;

            // An unchanged hash also stops here without setting keys; in that case ExportDrawing
            // has already deleted the exported file.
            if (state.Metadata.ContainsKey(file.ExternalID) && state.Metadata[file.ExternalID] == hash)
                return null;

            package.ViewKey = file.Guid;
            package.Tag = null;
            // Tag takes the viewport's unique id only for a positive viewport id.
            if (file.ActiveViewPortID.HasValue && file.ActiveViewPortID.Value > 0)
                package.Tag = GetDocument().GetElement(new ElementId(file.ActiveViewPortID.Value)).UniqueId;

            package.Comment = hash;
            // Every path after the membership check returns null.
            return null;
        }

        public bool ExportIfcFile(string folder, string fileName, string configurationName, int? viewId, string displayName, out bool includeSiteElevation)
        {
            bool exported = false;
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344106100) + displayName, null, false, false);

            // The view has to be a 3D view; otherwise an exception naming the display value is
            // thrown.
            View3D view = viewId.HasValue ? GetDocument().GetElement(new ElementId(viewId.Value)) as View3D : null;
            if (view == null)
                throw new Exception(StringResolver.Decode(344106143) + displayName + StringResolver.Decode(344106173));

            // Built-in and saved IFC configurations are loaded, and one is picked by exact name;
            // an unknown name throws.
            IFCExportConfigurationsMap configurations = new IFCExportConfigurationsMap();
            configurations.AddBuiltInConfigurations();
            configurations.AddSavedConfigurations();

            IFCExportConfiguration configuration = configurations.Values.FirstOrDefault(c => c.Name == configurationName);
            if (configuration == null)
                throw new Exception(StringResolver.Decode(344106156) + configurationName + StringResolver.Decode(344105751));

            // The configuration is pointed at the view before UpdateOptions copies its settings
            // into the export options.
            configuration.ActiveViewId = view.Id.IntegerValue;
            IFCExportOptions options = new IFCExportOptions();
            configuration.UpdateOptions(options, view.Id);
            // includeSiteElevation is set before the export, so it has its value even when the
            // export throws.
            includeSiteElevation = configuration.IncludeSiteElevation;

            // Each known Revit failure is logged with its own message and rethrown unchanged, so
            // callers still see the original exception type.
            try
            {
                exported = GetDocument().Export(folder, fileName, options);
            }
            catch (Autodesk.Revit.Exceptions.FileArgumentNotFoundException ex)
            {
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344105819), ex, true, false);
                throw;
            }
            catch (Autodesk.Revit.Exceptions.InvalidPathArgumentException ex)
            {
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344105878), ex, true, false);
                throw;
            }
            catch (Autodesk.Revit.Exceptions.ModificationForbiddenException ex)
            {
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344105909), ex, true, false);
                throw;
            }
            catch (Autodesk.Revit.Exceptions.OptionalFunctionalityNotAvailableException ex)
            {
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344105950), ex, true, false);
                throw;
            }
            catch (Exception ex)
            {
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344105496), ex, true, false);
                throw;
            }

            // Returns the result of Document.Export itself.
            return exported;
        }

        public PluginWeb_ExportResult ExportIfcView(ExportPackage package, UploadSession session)
        {
            ViewPortBinding binding = (ViewPortBinding)session;
            int? viewId = binding.GetActiveViewPortId();
            // Without a 3D view the method writes nothing and leaves the package unchanged.
            View3D view = viewId.HasValue ? GetDocument().GetElement(new ElementId(viewId.Value)) as View3D : null;

            if (view != null)
            {
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344068370) + view.Name + StringResolver.Decode(344073336), null, false, true);
                string fileName = StringResolver.Decode(344105519);

                // A false result from the IFC export returns a failure; exceptions from it pass
                // through to the caller.
                if (!ExportIfcFile(package.OutputDirectory, fileName, session.GetIfcConfiguration(), binding.GetActiveViewPortId(), binding.GetDisplayValue(), out package.IsPublished))
                    return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, SettingsCatalog.Translate(StringResolver.Decode(344105567)), null, false, string.Empty);

                // The IFC file becomes the package's linked item. A package may hold only one, and
                // a second one throws with both paths in the message.
                AttributedItem ifcFile = new AttributedItem(fileName);
                ifcFile.IsLinked = true;

                if (package.Items.Any(item => item.IsLinked))
                    throw new Exception(StringResolver.Decode(344071864) + package.ViewKey + StringResolver.Decode(344071890) + package.Items.First(item => item.IsLinked).Path + StringResolver.Decode(344071932) + ifcFile.Path);

                package.Items.Add(ifcFile);
                package.SecondaryArchiveName = ifcFile.Path;

                // A view element records the 3D view's name and detail level for the package.
                XElement viewXml = new XElement(StringResolver.Decode(344071447));
                viewXml.SetAttributeValue(StringResolver.Decode(344071447), view.Name);
                viewXml.SetAttributeValue(StringResolver.Decode(344071452), view.DetailLevel);
                package.ExtraElements.Add(viewXml);

                package.ViewKey = session.GetSelectedExternalId();
                package.Tag = view != null ? view.UniqueId : string.Empty;
            }

            return null;
        }

        public override PluginWeb_ExportResult ExportIfcFile(ExportPackage package, UploadSession session, PluginWeb_File file)
        {
            // IFC files always come from the active 3D view; the file argument is not read.
            return ExportIfcView(package, session);
        }

        public override PluginWeb_ExportResult ExportModelFile(ExportPackage package, UploadSession session, PluginWeb_File file)
        {
            ViewPortBinding binding = (ViewPortBinding)session;
            int polygonCount = 0;
            string description = null;
            XYZ offset = new XYZ(binding.UploadModel.Offset.X, binding.UploadModel.Offset.Y, binding.UploadModel.Offset.Z);

            int? viewId = binding.GetActiveViewPortId();
            View3D view = viewId.HasValue ? GetDocument().GetElement(new ElementId(viewId.Value)) as View3D : null;

            if (view != null)
            {
                // A fresh index map and pair index for each model export; both stay on the handler
                // for OnModelPartStarted and OnIfcFileStarted.
                ExportOptions = new ElementIndexMap();
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344068370) + view.Name + StringResolver.Decode(344073336), null, false, true);
                string fileName = StringResolver.Decode(344068367);

                IdMap = new CylinderPairIndex(offset);
                GeometryExporter exporter = new GeometryExporter();
                exporter.IndexSource = ExportOptions;

                double scale = 0d;
                List<XYZ> points = new List<XYZ>();
                // Writes the geometry file and returns the polygon count, and fills scale and the
                // sampled points used for the bounding volume.
                polygonCount = exporter.ExportDocument(GetDocument(), Path.Combine(package.OutputDirectory, fileName), false, true, view, out scale, points, 1f, offset, IdMap);

                if (IdMap.FailureCount > 0)
                    ErrorLogger.GetInstance().Log(StringResolver.Decode(344068415) + IdMap.FailureCount.ToString() + StringResolver.Decode(344068388), null, false, true);

                ErrorLogger.GetInstance().Log(StringResolver.Decode(344068466), null, false, true);

                string boundingVolume;
                // The negated upload offset is used; the local volume goes into the model item,
                // and the world volume becomes the description.
                ComputeBoundingVolume(points, -binding.UploadModel.Offset, 0.5, binding.UploadModel.Origin, binding.UploadModel.Scale, out boundingVolume, out description);

                // Parses a volume string into an axis-aligned box. The size gets twice the padding
                // on every axis, then half-size corners are turned about Y by the stored angle and
                // placed around the centre; for example, padding 20 adds 40 to each size
                // component.
                Func<string, double, Bounds3D> parseBounds = (volume, padding) =>
                {
                    XElement volumeXml = XElement.Parse(volume);
                    if (volumeXml.Name.LocalName.ToLower() != StringResolver.Decode(344066952))
                        throw new Exception(StringResolver.Decode(344067006) + volume);

                    Vector3D center = Vector3D.Parse(volumeXml.Attribute(StringResolver.Decode(344067034)).Value);
                    Vector3D size = Vector3D.Parse(volumeXml.Attribute(StringResolver.Decode(344067013)).Value) + new Vector3D(padding * 2d, padding * 2d, padding * 2d);
                    AngleMath turn = AngleMath.RotateAboutY(double.Parse(volumeXml.Attribute(StringResolver.Decode(344067058)).Value, CultureInfo.InvariantCulture));

                    // Four corners are enough: turning about Y leaves Y alone, and these cover all
                    // four X/Z sign pairs as well as both Y extremes.
                    Vector3D[] corners = new Vector3D[]
                    {
                        new Vector3D(-size.X, -size.Y, -size.Z),
                        new Vector3D(-size.X, size.Y, size.Z),
                        new Vector3D(size.X, 0d, -size.Z),
                        new Vector3D(size.X, 0d, size.Z)
                    };

                    Bounds3D bounds = new Bounds3D();
                    foreach (Vector3D corner in corners)
                        bounds.Expand(center + turn.Apply(corner * 0.5));
                    return bounds;
                };

                // The own model is padded by 20 on each side; other models are not padded.
                Bounds3D modelBounds = parseBounds(description, 20d);
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344068459), null, false, true);

                int overlapping = 0;
                int separate = 0;
                // Other models of the same building that have a stored volume are tested for
                // overlap; volumes that fail to parse are ignored.
                foreach (ViewBuildingModel buildingModel in CreateExportClient(session).GetBuildingModels(binding.UploadModel.Building.BuildingID))
                {
                    if (binding.UploadModel.Building.BuildingModelID != buildingModel.ID && !string.IsNullOrEmpty(buildingModel.MainUpload?.BoundingVolume))
                    {
                        try
                        {
                            Bounds3D otherBounds = parseBounds(buildingModel.MainUpload.BoundingVolume, 0d);
                            if (modelBounds.Overlaps(otherBounds))
                                overlapping++;
                            else
                                separate++;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // The user is asked only when at least one other model was checked and none
                // overlaps, and Yes ends the export with REFILL_OPTIONS. With no other model, or
                // with any overlap, the question is skipped.
                if (separate > 0 && overlapping == 0 && System.Windows.MessageBox.Show(
                        SettingsCatalog.Translate(StringResolver.Decode(344105574)) + StringResolver.Decode(344073469) + SettingsCatalog.Translate(StringResolver.Decode(344105637)) + StringResolver.Decode(344074151) + SettingsCatalog.Translate(StringResolver.Decode(344105677)),
                        SettingsCatalog.Translate(StringResolver.Decode(344068133)),
                        System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                {
                    return PluginWeb_ExportResult.Failed(ExportStatus.REFILL_OPTIONS, SettingsCatalog.Translate(StringResolver.Decode(344068185)), null, false, string.Empty);
                }

                ErrorLogger.GetInstance().Log(StringResolver.Decode(344068172), null, false, true);

                // A hard ceiling of 120,000,000 polygons fails the export whatever the site
                // budget.
                if (polygonCount > 120000000)
                    return PluginWeb_ExportResult.Failed(ExportStatus.FAILED, TextFormatter.FormatNumber(polygonCount), state.Status, false, string.Empty);

                // The site budget: used plus new polygons may not exceed the maximum. The message
                // gives the excess as ceil((new + used) * 100 / max - 100); for example, 700,000
                // new, 400,000 used and a 1,000,000 maximum give 110 - 100 = 10.
                if (polygonCount + session.GetSiteRestrictions().UsedBuildingPolygons > session.GetSiteRestrictions().MaxBuildingPolygons)
                {
                    return PluginWeb_ExportResult.Failed(ExportStatus.FAILED,
                        SettingsCatalog.Translate(StringResolver.Decode(344068200), new object[] { Math.Ceiling((polygonCount + session.GetSiteRestrictions().UsedBuildingPolygons) * 100d / session.GetSiteRestrictions().MaxBuildingPolygons - 100d) })
                        + StringResolver.Decode(344074151) + SettingsCatalog.Translate(StringResolver.Decode(344068258), new object[] { session.GetSiteRestrictions().MaxBuildingPolygons })
                        + StringResolver.Decode(344074151) + SettingsCatalog.Translate(StringResolver.Decode(344068345), new object[] { session.GetSiteRestrictions().UsedBuildingPolygons })
                        + StringResolver.Decode(344074151) + SettingsCatalog.Translate(StringResolver.Decode(344071967), new object[] { polygonCount })
                        + StringResolver.Decode(344074151) + SettingsCatalog.Translate(StringResolver.Decode(344105224)),
                        state.Status, false, string.Empty);
                }

                // An entry count of 16,777,216 or more only raises a dialog; the export goes on.
                int entryCount = ExportOptions.CountEntries();
                if (entryCount >= 16777216)
                    Autodesk.Revit.UI.TaskDialog.Show(StringResolver.Decode(344071734), StringResolver.Decode(344071719));

                DimensionedItem model = new DimensionedItem(fileName, entryCount, polygonCount, scale, boundingVolume);
                model.IsLinked = true;

                // As in ExportIfcView, a package may hold one linked item, and a second one
                // throws.
                if (package.Items.Any(item => item.IsLinked))
                    throw new Exception(StringResolver.Decode(344071864) + package.ViewKey + StringResolver.Decode(344071890) + package.Items.First(item => item.IsLinked).Path + StringResolver.Decode(344071932) + model.Path);

                package.Items.Add(model);
                package.SecondaryArchiveName = model.Path;

                XElement viewXml = new XElement(StringResolver.Decode(344071447));
                viewXml.SetAttributeValue(StringResolver.Decode(344071447), view.Name);
                viewXml.SetAttributeValue(StringResolver.Decode(344071452), view.DetailLevel);
                package.ExtraElements.Add(viewXml);
            }
            else
            {
                // Without a 3D view the package still gets a view key, an empty tag, a null
                // description and a zero sequence.
                polygonCount = 0;
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344071474), null, false, true);
            }

            package.ViewKey = session.GetSelectedExternalId();
            package.Tag = view != null ? view.UniqueId : string.Empty;
            package.Description = description;
            package.Sequence = polygonCount;
            return null;
        }

        /// <summary>
        /// Finds a small box around points in a Y-up frame, turned only about Y, and formats it
        /// once in the model's frame and once placed in the world.
        /// </summary>
        private static void ComputeBoundingVolume(List<XYZ> points, Vector3D offset, double padding, Vector3D position, double rotation, out string localVolume, out string worldVolume)
        {
            Vector3D center = default(Vector3D);
            double bestAngle = 0d;
            double bestWidth = double.MaxValue;
            double bestDepth = double.MaxValue;

            // Tries the angles 0, 0.1, … 1.5, the 16 steps below π/2. It keeps the angle whose X/Z
            // extents of the points, turned by -angle, give the smallest area; a quarter turn is
            // enough because a rectangle's area repeats every 90°.
            for (float angle = 0f; angle < Math.PI / 2; angle += 0.1f)
            {
                AngleMath turn = AngleMath.RotateAboutY(-angle);
                Double2 min = new Double2(double.MaxValue, double.MaxValue);
                Double2 max = new Double2(double.MinValue, double.MinValue);

                foreach (XYZ point in points)
                {
                    Vector3D turned = turn.Apply(new Vector3D(point.X, point.Y, point.Z));
                    if (turned.X < min.X)
                        min.X = turned.X;
                    if (turned.Z < min.Y)
                        min.Y = turned.Z;
                    if (turned.X > max.X)
                        max.X = turned.X;
                    if (turned.Z > max.Y)
                        max.Y = turned.Z;
                }

                double width = max.X - min.X;
                double depth = max.Y - min.Y;
                if (width * depth < bestWidth * bestDepth)
                {
                    bestWidth = width;
                    bestDepth = depth;
                    bestAngle = angle;
                    // The centre is found in the turned frame, then turned back by +angle into the
                    // points' frame.
                    center = AngleMath.RotateAboutY(angle).Apply(new Vector3D((min.X + max.X) / 2d, 0d, (min.Y + max.Y) / 2d));
                }
            }

            // Height comes from the raw Y range, which turning about Y leaves unchanged.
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

            Vector3D size;
            // The longer side always goes on X. When depth is longer, the sides swap and a quarter
            // turn is added; for example, width 10 and depth 30 give size (30, h, 10), and the
            // angle grows by π/2.
            if (bestWidth >= bestDepth)
            {
                size = new Vector3D(bestWidth, maxY - minY, bestDepth);
            }
            else
            {
                size = new Vector3D(bestDepth, maxY - minY, bestWidth);
                bestAngle += 1.5707964f;
            }

            // Padding is added once per axis here, not twice as in parseBounds.
            size += new Vector3D(padding, padding, padding);
            // With no points nothing in the loops updates. The centre stays (0,0,0), because
            // (MinValue + MaxValue)/2 is 0; the angle stays 0; and the size is set to zero.
            if (points.Count == 0)
                size = Vector3D.Zero();

            localVolume = StringResolver.Decode(344090506) + center.Format(StringResolver.Decode(344090534)) + StringResolver.Decode(344090578) + size.Format(StringResolver.Decode(344090534)) + StringResolver.Decode(344090563) + bestAngle.ToString(StringResolver.Decode(344090534), CultureInfo.InvariantCulture) + StringResolver.Decode(344090608);

            // The world string adds the placement: the angle gains rotation, and the centre is
            // offset, turned by rotation and moved to position.
            bestAngle += rotation;
            center = position + AngleMath.RotateAboutY(rotation).Apply(offset + center);

            worldVolume = StringResolver.Decode(344090506) + center.Format(StringResolver.Decode(344090534)) + StringResolver.Decode(344090578) + size.Format(StringResolver.Decode(344090534)) + StringResolver.Decode(344090563) + bestAngle.ToString(StringResolver.Decode(344090534), CultureInfo.InvariantCulture) + StringResolver.Decode(344090608);
        }

        /// <summary>
        /// Appends each byte's formatted text in order.
        /// </summary>
        private static string ToHexString(byte[] bytes)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                builder.Append(bytes[i].ToString(StringResolver.Decode(344089628)));
            }
            return builder.ToString();
        }

        private void ExportDrawing(PluginWeb_File file, ExportPackage package, UploadSession session, JoinedText parameterNames, byte[] salt, Vector3D position, double rotation, List<DrawingInfo> drawings, ref string hash)
        {
            // Combines the upload's rotation and position. It is applied to the drawing origin
            // below, while the axes get only the rotation, because they are directions.
            AngleMath placement = AngleMath.RotateAboutY(rotation) * AngleMath.Translation(position);
            List<MapAnnotation> exported = new List<MapAnnotation>();

            int viewId;
            int.TryParse(file?.ViewID, out viewId);
            View view = GetDocument().GetElement(new ElementId(viewId)) as View;

            // level starts as the view's own level; for sheets, ExportSheet replaces it with the
            // selected viewport's level or with null.
            Level level = view.GenLevel;
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344090622) + view.Name, null, false, true);

            ViewSheet sheet = view as ViewSheet;
            MapAnnotation drawing;
            if (sheet != null)
            {
                // Sheets get a display name built from the file name and sheet number in the
                // requested format.
                string drawingName = FormatDrawingName(file.Name, file.SheetNumber, session.GetRequestContext().NameFormatIndex);
                drawing = ExportUtilities.ExportSheet(GetDocument(), salt, package.OutputDirectory, sheet, file.ActiveViewPortID, drawingName, out level, session.GetSiteRestrictions().LevelsAllowed);
            }
            else
            {
                drawing = ExportUtilities.ExportViewFile(GetDocument(), salt, package.OutputDirectory, view);
            }

            Dictionary<string, string[]> loadOptions = new Dictionary<string, string[]>();
            // Path of the exported drawing inside the output folder.
            string archivePath = package.OutputDirectory + StringResolver.Decode(344073795) + drawing.Path;
            // Pages are loaded from the exported drawing; only the first page's links and entities
            // are hashed and archived.
            List<DrawingLoader.Page> pages = DrawingLoader.LoadPagesWithOptions(archivePath, false, true, true, true, true, loadOptions, false, true);
            List<DrawingLoader.PageLink> links = pages[0].PageLinks;
            List<SheetElement> entities = pages[0].Entities;

            // The creation time of the exported file, in default ToString form, is used below to
            // recognize timestamps in glyph attributes.
            DateTime created = File.GetCreationTime(archivePath);
            string createdText = created.ToString();
            string createdEarlierText = created.AddSeconds(-1d).ToString();

            // The hash covers each link's XML followed by the XML of every entity on that link's
            // page, so it changes with content but not with the export time alone.
            MD5 md5 = MD5.Create();
            foreach (DrawingLoader.PageLink link in links)
            {
                MemoryStream linkStream = new MemoryStream();
                link.ToXElement().Save(linkStream);
                byte[] bytes = linkStream.ToArray();
                md5.TransformBlock(bytes, 0, bytes.Length, null, 0);

                foreach (SheetElement entity in entities)
                {
                    MemoryStream entityStream = new MemoryStream();
                    if (entity.Depth == link.PageIndex)
                    {
                        XElement entityXml = entity.ToXml(false);
                        if (entity is Glyph)
                        {
                            // A glyph attribute equal to the creation time, or to one second
                            // before it, is blanked before hashing; otherwise every new export
                            // would hash differently.
                            if (entityXml.Attribute(StringResolver.Decode(344090597)).Value.ToString() == createdText || entityXml.Attribute(StringResolver.Decode(344090597)).Value.ToString() == createdEarlierText)
                                entityXml.SetAttributeValue(StringResolver.Decode(344090597), string.Empty);
                        }
                        entityXml.Save(entityStream);
                        bytes = entityStream.ToArray();
                        md5.TransformBlock(bytes, 0, bytes.Length, null, 0);
                    }
                }
            }
            // Finishing with an empty block makes md5.Hash available.
            md5.TransformFinalBlock(new byte[0], 0, 0);
            hash = ToHexString(md5.Hash);

            bool unchanged = false;
            // Unchanged means the hash equals the one stored for this file's external id.
            if (state.Metadata.ContainsKey(file.ExternalID))
                unchanged = state.Metadata[file.ExternalID] == hash;

            // Entity bounds decide whether there is anything to upload.
            Bounds2D bounds = DrawingLoader.ComputeBounds(entities, false, false);
            bool outsideSheet = false;
            if (sheet != null)
            {
                BoundingBoxUV sheetOutline = UnitConversion.FeetToMeters(sheet.Outline);
                Bounds2D sheetBounds = new Bounds2D(new Double2(sheetOutline.Min.U, sheetOutline.Min.V), new Double2(sheetOutline.Max.U, sheetOutline.Max.V));
                // A sheet drawing whose entities lie wholly outside the sheet outline counts as
                // empty too.
                outsideSheet = !bounds.Intersects(sheetBounds);
            }

            // An empty or off-sheet drawing is recorded in state.Values under the file Guid, which
            // makes ExportDrawingFile stop. Its exported file is then deleted, and delete failures
            // are ignored.
            if (bounds.Size().X < 1e-9f || outsideSheet)
            {
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344090131) + (sheet != null ? StringResolver.Decode(344090122) : StringResolver.Decode(344071447)) + StringResolver.Decode(344080250) + view.Name, null, false, true);
                state.Values[file.Guid] = view.Name;
                try
                {
                    File.Delete(archivePath);
                }
                catch (Exception)
                {
                }
            }
            else if (unchanged)
            {
                // An unchanged drawing is logged and its file deleted; nothing is added to the
                // package for it.
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344090166) + (sheet != null ? StringResolver.Decode(344090122) : StringResolver.Decode(344071447)) + StringResolver.Decode(344090155) + view.Name, null, false, true);
                try
                {
                    File.Delete(archivePath);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Writes an archive to path from the loaded entities and links. Sheets frame it
                // with the title-block bounds from CreateSheetDrawing; views use a zero box fitted
                // to the page.
                Action<string> writeArchive = path =>
                {
                    FileTable table;
                    if (sheet != null)
                    {
                        ShapeContainer container = (ShapeContainer)drawing;
                        DiagramShape shape = new DiagramShape();
                        Bounds2D box = new Bounds2D();
                        box.Min = new Double2(container.Owner.Min.X, container.Owner.Min.Y);
                        box.Max = new Double2(container.Owner.Max.X, container.Owner.Max.Y);
                        shape.SetLine(box);
                        shape.SetStroke(FitType.Bounds);
                        shape.SetFlag(DetailLevel.Fine);
                        shape.SetEnabled(true);
                        table = ShapeFactory.CreateDocument(entities, links, path, shape);
                    }
                    else
                    {
                        DiagramShape shape = new DiagramShape();
                        shape.SetLine(new Bounds2D(Double2.Zero(), Double2.Zero()));
                        shape.SetStroke(FitType.Page);
                        shape.SetFlag(DetailLevel.Fine);
                        shape.SetEnabled(true);
                        table = ShapeFactory.CreateDocument(entities, links, path, shape);
                    }

                    // When the archive yields embedded files, the matching attachments are
                    // rewritten inside the exported drawing at archivePath, not in the archive at
                    // path.
                    if (table.files.Count > 0)
                    {
                        List<FileAttachment> attachments = entities.Where(item => item is FileAttachment).Cast<FileAttachment>().ToList();
                        ReplaceArchiveEntries(archivePath, table.files, attachments);
                    }
                };

                // Only drawings that get this far are added to the package at the end.
                exported.Add(drawing);

                // An extra copy is made only for sheets, when the request has a non-empty code and
                // its label names an existing folder. Any failure in the copy is ignored.
                if (sheet != null && session.GetRequestContext().GetCode() != string.Empty && Directory.Exists(session.GetRequestContext().GetLabel()))
                {
                    try
                    {
                        // The copy is named sheet number, a fixed string, then the code, with
                        // invalid file-name chars replaced. The lower-cased code then picks a
                        // plain copy, a DWF, a DWG or an archive.
                        string copyName = sheet.SheetNumber + StringResolver.Decode(344090239) + session.GetRequestContext().GetCode();
                        foreach (char invalid in Path.GetInvalidFileNameChars())
                        {
                            copyName = copyName.Replace(invalid.ToString() ?? string.Empty, StringResolver.Decode(344077214));
                        }

                        string copyFolder = session.GetRequestContext().GetLabel();
                        string copyFormat = session.GetRequestContext().GetCode().ToLower();
                        if (copyFormat == StringResolver.Decode(344090215))
                            File.Copy(Path.Combine(package.OutputDirectory, drawing.Path), Path.Combine(copyFolder, copyName));
                        else if (copyFormat == StringResolver.Decode(344090220))
                            ExportUtilities.ExportDwfCopy(view, copyFolder, copyName);
                        else if (copyFormat == StringResolver.Decode(344090266))
                            ViewExporter.ExportDwg(GetDocument(), copyFolder, copyName, view, salt);
                        else if (copyFormat == StringResolver.Decode(344090240))
                            writeArchive(Path.Combine(copyFolder, copyName));
                    }
                    catch (Exception)
                    {
                    }
                }

                package.Notes = ExportUtilities.GetUniqueFileName(view, package.OutputDirectory, StringResolver.Decode(344077238));
                // The archive gets a numbered name for this view in the output folder and is
                // written there.
                writeArchive(Path.Combine(package.OutputDirectory, package.Notes));
                drawing.Note = StringResolver.Decode(344066586);

                // The archive is the package's single linked item; a second linked item throws.
                ConstantNameDescriptor archive = new ConstantNameDescriptor(package.Notes);
                archive.IsLinked = true;
                if (package.Items.Any(item => item.IsLinked))
                    throw new Exception(StringResolver.Decode(344090254) + package.ViewKey + StringResolver.Decode(344071890) + package.Items.First(item => item.IsLinked).Path + StringResolver.Decode(344071932) + archive.Path);

                package.Items.Add(archive);
                package.SecondaryArchiveName = archive.Path;

                // Discipline is read from the view parameter named by firstPart, and a view
                // without that parameter gets an empty string. Without a firstPart, secondPart is
                // used as the literal value.
                if (parameterNames.firstPart != null)
                {
                    try
                    {
                        drawing.Category = view.ParametersMap.Contains(parameterNames.firstPart) ? RevitDocumentHelpers.GetParameterDisplayValue(view.ParametersMap[parameterNames.firstPart], GetDocument()) : string.Empty;
                    }
                    catch (Exception ex)
                    {
                        ErrorLogger.GetInstance().Log(StringResolver.Decode(344090282) + parameterNames.firstPart + StringResolver.Decode(344073742) + ex.Message, null, true, true);
                    }
                }
                else
                {
                    drawing.Category = parameterNames.secondPart;
                }

                // Sub-discipline is read in the same way from thirdPart; without one, Status is
                // left as it is.
                if (parameterNames.thirdPart != null)
                {
                    try
                    {
                        drawing.Status = view.ParametersMap.Contains(parameterNames.thirdPart) ? RevitDocumentHelpers.GetParameterDisplayValue(view.ParametersMap[parameterNames.thirdPart], GetDocument()) : string.Empty;
                    }
                    catch (Exception ex)
                    {
                        ErrorLogger.GetInstance().Log(StringResolver.Decode(344090352) + parameterNames.thirdPart + StringResolver.Decode(344073742) + ex.Message, null, true, true);
                    }
                }

                // Sheets stay Sheet; views map by view type, and any other type becomes Drawing.
                DrawingTypeEnum drawingType = DrawingTypeEnum.Sheet;
                if (sheet == null)
                {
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

                // Places the drawing frame in the building: the origin through the full placement,
                // the axes through the rotation alone.
                AngleMath turn = AngleMath.RotateAboutY(rotation);
                Vector3D origin = placement.Apply(drawing.Origin);
                Vector3D axisX = turn.Apply(drawing.AxisX);
                Vector3D axisY = turn.Apply(drawing.AxisY);

                DrawingInfo info = new DrawingInfo { ExternalID = file.ExternalID, Name = drawing.Title };
                // Elevation is shifted by the upload position's height; a drawing without an
                // elevation gets NaN.
                info.OriginalElevation = drawing.Elevation.HasValue ? drawing.Elevation.Value + position.Y : double.NaN;
                info.LevelExternalID = null;
                info.Origin = new DrawingInfoVec3 { X = origin.X, Y = origin.Y, Z = origin.Z };
                info.UVec = new DrawingInfoVec3 { X = axisX.X, Y = axisX.Y, Z = axisX.Z };
                info.VVec = new DrawingInfoVec3 { X = axisY.X, Y = axisY.Y, Z = axisY.Z };
                info.Discipline = drawing.Category;
                info.SubDiscipline = drawing.Status;
                info.Type = drawingType;
                // Mapped when a positive viewport is active, or when the type is neither Sheet nor
                // the enum's default value.
                info.Mapped = (file.ActiveViewPortID.HasValue && file.ActiveViewPortID.Value > 0)
                    || (drawingType != DrawingTypeEnum.Sheet && drawingType != default(DrawingTypeEnum));

                // Sheet drawings carry the sanitized sheet number as Tag, which becomes the
                // drawing number and feeds the name format.
                if (drawing is ShapeContainer)
                {
                    info.DrawingNumber = ((ShapeContainer)drawing).Tag;
                    info.Name = FormatDrawingName(info.Name, info.DrawingNumber, session.GetRequestContext().NameFormatIndex);
                }

                // When levels are allowed, the session's entry for this level gets the height
                // offset, Has3D and a salted hash as its ExternalID. The lookup matches on the raw
                // unique id, while this replaces the entry's ExternalID with the hash.
                if (level != null && session.GetSiteRestrictions().LevelsAllowed)
                {
                    LevelInfo levelInfo = session.Levels.Find(l => l.ExternalID == level.UniqueId);
                    if (levelInfo != null)
                    {
                        levelInfo.Elevation += position.Y;
                        levelInfo.Has3D = true;
                        levelInfo.ExternalID = RevitDocumentHelpers.HashWithSalt(level.UniqueId, salt);
                    }
                }

                package.CurrentDrawing = info;
                // The info goes both to the package and to the session's drawings list.
                drawings.Add(info);
            }

            package.Items.AddRange(exported.Cast<FileNode>());

            // Every top-level file in the output folder that matches the pattern and is not yet
            // listed, compared case-insensitively, is added. This picks up side files written
            // during the export.
            foreach (string filePath in Directory.GetFiles(package.OutputDirectory, StringResolver.Decode(344089859), SearchOption.TopDirectoryOnly))
            {
                string name = Path.GetFileName(filePath);
                string lowerName = name.ToLower();
                if (package.Items.Where(item => item.Path.ToLower() == lowerName).Count() <= 0)
                    package.Items.Add(new ConstantNameDescriptor(name));
            }
        }

        /// <summary>
        /// With no number the name is returned as is. Format 0 gives the name, 1 the number, 2 the
        /// number, a fixed string and the name, 3 the reverse; other values give the name. For
        /// example, format 2 with "Ground" and "A101" gives "A101", the string, "Ground".
        /// </summary>
        private static string FormatDrawingName(string name, string number, int format)
        {
            if (number == null)
                return name;

            switch (format)
            {
                case 0:
                    return name;
                case 1:
                    return number;
                case 2:
                    return number + StringResolver.Decode(344077228) + name;
                case 3:
                    return name + StringResolver.Decode(344077228) + number;
                default:
                    return name;
            }
        }

        /// <summary>
        /// Overwrites selected entries of the drawing archive in place with new bytes, matched
        /// through the attachments' names and Extra text.
        /// </summary>
        private static void ReplaceArchiveEntries(string archivePath, Dictionary<string, byte[]> contents, List<FileAttachment> attachments)
        {
            try
            {
                using (ZipArchive archive = ZipFile.Open(archivePath, ZipArchiveMode.Update))
                {
                    // Only entries whose name ends with a fixed suffix are candidates.
                    List<ZipArchiveEntry> entries = archive.Entries.Where(entry => entry.Name.EndsWith(StringResolver.Decode(344067053))).ToList();

                    // Attachments without new content are left alone. For the rest, the first
                    // candidate whose full path contains the attachment's Extra text is replaced.
                    foreach (FileAttachment attachment in attachments.Where(a => contents.ContainsKey(a.FileName)))
                    {
                        ZipArchiveEntry entry = entries.FirstOrDefault(e => e.FullName.Contains(attachment.Extra));
                        if (entry != null)
                        {
                            using (StreamWriter writer = new StreamWriter(entry.Open()))
                            {
                                // The entry stream is cut to zero first, so no old bytes remain
                                // after shorter content. Disposing the writer closes the entry,
                                // and the archive is saved when the outer using block ends.
                                writer.BaseStream.SetLength(0L);
                                writer.BaseStream.Write(contents[attachment.FileName], 0, contents[attachment.FileName].Length);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not thrown.
                ErrorLogger.GetInstance().Log(StringResolver.Decode(344089871), ex, true, true);
            }
        }
    }

    public sealed class SheetViewports
    {
        internal static bool IsPlanLikeView(View view)
        {
            // Views looking along +Z that have a level count as plan-like, and so do elevations,
            // sections and details, whatever their direction.
            if (view.ViewDirection.Z > 0.99 && view.GenLevel != null)
                return true;

            return view.ViewType == ViewType.Elevation
                || view.ViewType == ViewType.Section
                || view.ViewType == ViewType.Detail;
        }

        public static List<ViewportItem> GetViewportViews(ViewSheet sheet, bool sort)
        {
            List<ViewportItem> views = new List<ViewportItem>();

            foreach (ElementId viewPortId in sheet.GetAllViewports().ToArray())
            {
                Viewport viewPort = sheet.Document.GetElement(viewPortId) as Viewport;

                if (viewPort != null)
                {
                    View view = sheet.Document.GetElement(viewPort.ViewId) as View;

                    // Views of the base View type and schedules are left out.
                    if (view != null && view.GetType() != typeof(View) && view.GetType() != typeof(ViewSchedule))
                    {
                        bool include = IsPlanLikeView(view);

                        ViewportItem viewInViewport = new ViewportItem();
                        viewInViewport.Viewport = viewPort;
                        viewInViewport.ViewportId = viewPort.Id.IntegerValue;
                        viewInViewport.IsPlanLike = include;
                        // Area stays -1 unless sorting is requested.
                        viewInViewport.Area = -1;
                        viewInViewport.View = view;

                        views.Add(viewInViewport);
                    }
                }
            }

            if (views.Count > 1 && sort)
            {
                foreach (ViewportItem viewInViewport in views)
                {
                    Outline outline = viewInViewport.Viewport.GetBoxOutline();

                    XYZ size = outline.MaximumPoint - outline.MinimumPoint;

                    // Area holds the squared diagonal of the viewport box, not its area; for
                    // example, a 2 by 1 box gives 5. It serves only for ordering.
                    viewInViewport.Area = size.X * size.X + size.Y * size.Y;
                }

                // Plan-like views sort first, then larger ones; area is compared only when
                // plan-likeness matches.
                views.Sort((view1, view2) => view1.IsPlanLike != view2.IsPlanLike ? view2.IsPlanLike.CompareTo(view1.IsPlanLike) : view2.Area.CompareTo(view1.Area));
            }

            return views;
        }

        public static List<ViewportPlacement> GetViewportPlacements(ViewSheet sheet, BoundingBoxUV sheetBounds)
        {
            List<ViewportPlacement> placements = new List<ViewportPlacement>();
            bool found = false;

            foreach (ElementId viewportId in sheet.GetAllViewports())
            {
                Viewport viewport = sheet.Document.GetElement(viewportId) as Viewport;
                if (viewport == null)
                    continue;

                View view = sheet.Document.GetElement(viewport.ViewId) as View;
                if (view == null)
                    continue;

                // Only plan-like views get a placement.
                if (!IsPlanLikeView(view))
                    continue;

                Outline outline = viewport.GetBoxOutline();
                // The viewport box is converted from feet to metres (0.3048) and shrunk by
                // 0.003048 m on every side; for example, a min X of 1 ft becomes 0.3048 + 0.003048
                // = 0.307848 m.
                UV minUV = new UV(outline.MinimumPoint.X * 0.3048 + 0.003048, outline.MinimumPoint.Y * 0.3048 + 0.003048);
                UV maxUV = new UV(outline.MaximumPoint.X * 0.3048 - 0.003048, outline.MaximumPoint.Y * 0.3048 - 0.003048);

                BoundingBoxUV viewOutline = UnitConversion.FeetToMeters(view.Outline);
                // The outline is scaled to model size, as in ViewExporter.ExportView.
                viewOutline.Min *= view.Scale;
                viewOutline.Max *= view.Scale;

                XYZ origin = UnitConversion.FeetToMeters(view.Origin);
                XYZ right = view.RightDirection;
                XYZ up = view.UpDirection;
                ViewportRotation rotation = viewport.Rotation;

                // A rotated viewport shows the view's V extent across the sheet, so in that case
                // the width comes from V.
                double width = rotation == ViewportRotation.None
                    ? viewOutline.Max.U - viewOutline.Min.U
                    : viewOutline.Max.V - viewOutline.Min.V;
                // Model metres per sheet metre; for example, a 30 m view in a 0.3 m wide box gives
                // 100.
                double scale = width / (maxUV.U - minUV.U);

                XYZ corner = origin;
                // corner is the model point shown at the box's lower-left on the sheet. For
                // rotated viewports the view axes turn a quarter, so right and up follow the
                // sheet's axes.
                switch (rotation)
                {
                    case ViewportRotation.Clockwise:
                        corner += right * viewOutline.Max.U + up * viewOutline.Min.V;
                        right = up;
                        up = -view.RightDirection;
                        break;
                    case ViewportRotation.Counterclockwise:
                        corner += right * viewOutline.Min.U + up * viewOutline.Max.V;
                        right = -up;
                        up = view.RightDirection;
                        break;
                    case ViewportRotation.None:
                        corner += right * viewOutline.Min.U + up * viewOutline.Min.V;
                        break;
                }

                right *= scale;
                up *= scale;
                // right and up now map one sheet metre to model metres, and origin is the model
                // point at sheet (0,0). A sheet point (u, v) therefore maps to origin + u·right +
                // v·up.
                origin = corner - minUV.U * right - minUV.V * up;

                // For views with a level, the height is the plane offset above the level, or the
                // level elevation alone when no offset is known. Views without a level keep the
                // computed height.
                double? planHeight = RevitDocumentHelpers.GetPlanViewOffset(view, (PlanViewPlane)2);
                if (view.GenLevel != null)
                {
                    if (planHeight.HasValue)
                        planHeight = UnitConversion.FeetToMeters(planHeight.Value) + UnitConversion.FeetToMeters(view.GenLevel.ProjectElevation);

                    origin = new XYZ(origin.X, origin.Y, planHeight.HasValue ? planHeight.Value : UnitConversion.FeetToMeters(view.GenLevel.ProjectElevation));
                }

                // Stored in the same (Y, Z, X) order that ViewExporter uses, with height second.
                placements.Add(new ViewportPlacement
                {
                    Origin = new XYZ(origin.Y, origin.Z, origin.X),
                    RightAxis = new XYZ(right.Y, right.Z, right.X),
                    UpAxis = new XYZ(up.Y, up.Z, up.X),
                    MinUV = minUV,
                    MaxUV = maxUV,
                    View = view,
                    Viewport = viewport
                });
                found = true;
            }

            // sheetBounds is filled only when a placement was found and a box was passed in;
            // CreateSheetDrawing passes none.
            if (found && sheetBounds != null)
            {
                BoundingBoxUV outline = UnitConversion.FeetToMeters(sheet.Outline);
                sheetBounds.Min = outline.Min;
                sheetBounds.Max = outline.Max;
            }

            return placements;
        }

        public static ShapeContainer CreateSheetDrawing(Document doc, string dwgFolder, string filename, ViewSheet sheet, byte[] salt, int? viewportId, string drawingName, out Level drawingLevel, bool levelsAllowed)
        {
            drawingLevel = null;

            // All plan-like placements on the sheet; all of them become container items, not only
            // the selected one.
            List<ViewportPlacement> views = GetViewportPlacements(sheet, null);

            BoundingBoxUV bb = UnitConversion.FeetToMeters(sheet.Outline);

            UV sz = bb.Max - bb.Min;

            var elementCollector = new FilteredElementCollector(doc, sheet.Id);
            var elements = elementCollector.OfCategory(BuiltInCategory.OST_TitleBlocks).OfClass(typeof(FamilyInstance));

            double maxUA = 0;
            double maxVA = 0;

            // Starts inverted so that the first title block sets the bounds. With no title blocks
            // the sheet outline is used instead.
            BoundingBoxUV bbFiA = new BoundingBoxUV(
                    float.MaxValue,
                    float.MaxValue,
                    float.MinValue,
                    float.MinValue
                );

            // Each title block widens the bounds and raises the width and height from its
            // sheet-size parameters; a failure on one block skips only that part.
            foreach (var e in elements)
            {
                FamilyInstance fi = (FamilyInstance)e;

                try
                {
                    Parameter UAParam = fi.get_Parameter(BuiltInParameter.SHEET_WIDTH);
                    Parameter VAParam = fi.get_Parameter(BuiltInParameter.SHEET_HEIGHT);

                    if (UAParam != null)
                        maxUA = Math.Max(maxUA, UAParam.AsDouble());

                    if (VAParam != null)
                        maxVA = Math.Max(maxVA, VAParam.AsDouble());
                }
                catch (Exception)
                {
                }

                try
                {
                    BoundingBoxXYZ bbFi = fi.get_BoundingBox(sheet);

                    bbFiA.Min = new UV(
                        Math.Min(bbFiA.Min.U, bbFi.Min.X),
                        Math.Min(bbFiA.Min.V, bbFi.Min.Y)
                        );

                    bbFiA.Max = new UV(
                        Math.Max(bbFiA.Max.U, bbFi.Max.X),
                        Math.Max(bbFiA.Max.V, bbFi.Max.Y)
                        );
                }
                catch (Exception)
                {
                }
            }

            if (bbFiA.Min.U > bbFiA.Max.U || bbFiA.Min.V > bbFiA.Max.V)
                bbFiA = sheet.Outline;

            // The box keeps its lower-left corner but grows to the larger of the parameter size
            // and the measured size, both in feet; for example, a measured width of 2.7 with a
            // parameter of 2.76 gives 2.76.
            UV boxSize = bbFiA.Max - bbFiA.Min;
            maxUA = Math.Max(maxUA, boxSize.U);
            maxVA = Math.Max(maxVA, boxSize.V);

            bbFiA.Max = bbFiA.Min + new UV(maxUA, maxVA);

            // The whole sheet is exported to DWFX, in portrait when the sheet outline is taller
            // than it is wide.
            var dwfxOptions = new DWFXExportOptions();
            dwfxOptions.CropBoxVisible = false;
            dwfxOptions.ExportingAreas = true;
            dwfxOptions.ExportObjectData = false;
            dwfxOptions.ImageFormat = DWFImageFormat.Lossless;
            dwfxOptions.StopOnError = false;
            dwfxOptions.PortraitLayout = (sz.U < sz.V);
            dwfxOptions.PaperFormat = ExportPaperFormat.Default;

            ViewSet viewSet = new ViewSet();
            viewSet.Insert(sheet);

            doc.Export(dwgFolder, filename, viewSet, dwfxOptions);

            // Default frame when no viewport is selected: origin at zero, right along X and up
            // along -Z.
            XYZ origin = XYZ.Zero;
            XYZ right = new XYZ(1d, 0d, 0d);
            XYZ up = new XYZ(0d, 0d, -1d);
            double? planHeight = null;
            double largestArea = 0d;
            ViewportPlacement selected = null;

            // A viewport is chosen only for a non-zero viewportId. A matching placement wins and
            // ends the loop; until then the largest placement by sheet area is kept, so with no
            // match the largest one is used.
            if (viewportId.HasValue && viewportId.Value != 0)
            {
                foreach (ViewportPlacement placement in views)
                {
                    if (viewportId.HasValue && placement.Viewport.Id.IntegerValue == viewportId.Value)
                    {
                        selected = placement;
                        break;
                    }

                    if (placement.GetArea() > largestArea)
                    {
                        selected = placement;
                        largestArea = placement.GetArea();
                    }
                }

                if (selected != null)
                {
                    origin = selected.Origin;
                    right = selected.RightAxis;
                    up = selected.UpAxis;
                    // Height and level are passed on only when levels are allowed.
                    planHeight = selected.View.GenLevel != null && levelsAllowed
                        ? new double?(UnitConversion.FeetToMeters(selected.View.GenLevel.ProjectElevation))
                        : null;
                    drawingLevel = levelsAllowed ? selected.View.GenLevel : null;
                    // Marks the placement so that its item is flagged below.
                    selected.IsPlaced = true;
                }
            }

            // Bounds are the sheet outline in metres, while Owner holds the title-block box
            // computed above.
            return new ShapeContainer(filename,
                sheet.UniqueId,
                new Bounds2D(new Double2(bb.Min.U, bb.Min.V), new Double2(bb.Max.U, bb.Max.V)),
                new Vector3D(origin.X, origin.Y, origin.Z),
                new Vector3D(right.X, right.Y, right.Z),
                new Vector3D(up.X, up.Y, up.Z),
                planHeight,
                TextSanitizer.Sanitize(sheet.SheetNumber, StringResolver.Decode(344074151)))
            {
                // Items are built after the selection, so IsFlagged reflects IsPlaced.
                Items = views.Select(v => ToViewportInfo(v)).ToList(),
                IsHidden = true,
                Title = TextSanitizer.Sanitize(sheet.Name, StringResolver.Decode(344074151)),
                Author = drawingName,
                Owner = UnitConversion.ToUVBounds(UnitConversion.FeetToMeters(bbFiA))
            };
        }

        /// <summary>
        /// Copies one placement into an item keyed by the view's unique id, the key
        /// AddElementLabels uses to find the frame for a label.
        /// </summary>
        public static ShapeContainer.ShapeItem ToViewportInfo(ViewportPlacement placement)
        {
            ShapeContainer.ShapeItem item = new ShapeContainer.ShapeItem();
            item.Id = placement.View.UniqueId;
            item.Label = placement.View.Name;
            item.IsFlagged = placement.IsPlaced;
            item.StartPoint = new Double2(placement.MinUV.U, placement.MinUV.V);
            item.EndPoint = new Double2(placement.MaxUV.U, placement.MaxUV.V);
            item.Origin = new Vector3D(placement.Origin.X, placement.Origin.Y, placement.Origin.Z);
            item.AxisX = new Vector3D(placement.RightAxis.X, placement.RightAxis.Y, placement.RightAxis.Z);
            item.AxisY = new Vector3D(placement.UpAxis.X, placement.UpAxis.Y, placement.UpAxis.Z);
            return item;
        }

        /// <summary>
        /// Maps sheet points inside MinUV..MaxUV to model points through Origin, RightAxis and
        /// UpAxis, with axes in (Y, Z, X) order.
        /// </summary>
        public sealed class ViewportPlacement
        {
            public Viewport Viewport;
            public View View;
            public bool IsPlaced;
            public UV MinUV;
            public UV MaxUV;
            public XYZ Origin;
            public XYZ RightAxis;
            public XYZ UpAxis;

            public double GetArea()
            {
                // Sheet area of the shrunk box in square metres.
                return (MaxUV.U - MinUV.U) * (MaxUV.V - MinUV.V);
            }
        }

        public sealed class ViewportItem
        {
            public Viewport Viewport;
            public View View;
            public int ViewportId;
            public bool IsPlanLike;
            /// <summary>
            /// -1 until GetViewportViews sorts; after that, the squared diagonal of the viewport
            /// box.
            /// </summary>
            public double Area;
        }
    }

    /// <summary>
    /// An element as an XML node: the label is BuildDate, the unique id UserRef, the category the
    /// extra attributes, the element id the sort order and the index map's position the weight.
    /// </summary>
    public sealed class ElementNode : XmlNodeBuilder<Element>
    {
        /// <summary>
        /// Index map shared with the rest of the export; GetWeight may add this element to it.
        /// </summary>
        private readonly ElementIndexMap indexMap;

        public ElementNode(Element element, ElementIndexMap indexMap) : base(element)
        {
            this.indexMap = indexMap;
        }

        protected override string GetBuildDate()
        {
            // The control chars U+001F and U+001D in the label become spaces before sanitizing.
            return RevitDocumentHelpers.SanitizeXmlText(GetElementLabel(GetSource()).Replace('\u001F', ' ').Replace('\u001D', ' '));
        }

        protected override int GetSortOrder()
        {
            return GetSource().Id.IntegerValue;
        }

        protected override string AddFormAttributesToXml()
        {
            return GetSource().Category.Name;
        }

        protected override string GetUserRef()
        {
            return GetSource().UniqueId;
        }

        protected override int GetWeight()
        {
            // GetOrAddIndex assigns an index when the element has none, so writing nodes can grow
            // the shared map.
            return indexMap.GetOrAddIndex(GetSource(), false);
        }

        public override XElement GetFormAsXElement()
        {
            // Adds the type id and the element id, which is the sort order, as two more
            // attributes.
            XElement result = base.GetFormAsXElement();
            result.Add(new XAttribute(StringResolver.Decode(344066260), GetSource().GetTypeId().IntegerValue));
            result.Add(new XAttribute(StringResolver.Decode(344066222), GetSortOrder()));
            return result;
        }
    }

    /// <summary>
    /// Holds the bound curves gathered for one door.
    /// </summary>
    public sealed class CurveSet
    {
        internal List<Curve> Curves;
    }
}
