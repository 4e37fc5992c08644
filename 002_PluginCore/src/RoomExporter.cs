/*
 * Gathers room and area data from a Revit document and turns it into flat, unit-converted data for
 * an IDocumentExporter. ExportRooms and ExportAreas walk spatial elements, skip zero-area ones,
 * and collect filtered parameter tuples through GetParameterPairs. Depending on the exporter's
 * chosen AreaMode, each element's shape becomes either boundary loops (GetBoundaryLoops, with
 * AdjustSegmentEnds joining neighbouring segments) or downward-facing triangles (GetFloorTriangles
 * and CollectDownwardTriangles). Both shape paths convert feet to meters, reorder axes to (Y, Z,
 * X), subtract the writer's Origin and project onto its AxisU/AxisV plane. The smaller helpers
 * report parameter storage types, room-to-level links, and XML-ready parameter text.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;

internal sealed partial class RoomExporter
{
    // =================================================================================
    // 数据收集与核心逻辑
    // =================================================================================

    public bool IsSupportedStorageType(Parameter parameter)
    {
        // Double, Integer and String storage count as supported and ElementId does not; any other
        // storage type, such as None, reaches the ArgumentException below.
        if (parameter.StorageType == StorageType.Double)
        {
            return true;
        }
        if (parameter.StorageType == StorageType.ElementId)
        {
            return false;
        }
        if (parameter.StorageType == StorageType.Integer)
        {
            return true;
        }
        if (parameter.StorageType == StorageType.String)
        {
            return true;
        }
        throw new ArgumentException();
    }

    /// <summary>
    /// Samples the parameter set of the first element the rooms-category collector yields. It
    /// returns an empty list when the document has no rooms, and drops null entries.
    /// </summary>
    public List<Parameter> GetFirstRoomParameters(Document document)
    {
        List<Parameter> list = new List<Parameter>();
        FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
        filteredElementCollector.OfCategory(BuiltInCategory.OST_Rooms);
        if (!filteredElementCollector.Any<Element>())
        {
            return list;
        }
        Element element = filteredElementCollector.FirstOrDefault<Element>();
        if (element == null)
        {
            return list;
        }
        foreach (Parameter parameter in element.Parameters)
        {
            if (parameter != null)
            {
                list.Add(parameter);
            }
        }
        return list;
    }

    /// <summary>
    /// Builds (room UniqueId, level UniqueId) pairs, leaving out rooms whose Level is null. Any
    /// exception raised while collecting is swallowed, and the method then returns an empty list
    /// rather than a partial one.
    /// </summary>
    public List<Tuple<string, string>> GetRoomLevelPairs(Document document)
    {
        try
        {
            List<Tuple<string, string>> list = new List<Tuple<string, string>>();
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(document);
            filteredElementCollector.OfCategory(BuiltInCategory.OST_Rooms);
            if (!filteredElementCollector.Any<Element>())
            {
                return list;
            }
            return (from element in filteredElementCollector
                                                 where (element as Autodesk.Revit.DB.Architecture.Room).Level != null
                                                 select new Tuple<string, string>(element.UniqueId, (element as Autodesk.Revit.DB.Architecture.Room).Level.UniqueId)).ToList<Tuple<string, string>>();
        }
        catch (Exception)
        {
        }
        return new List<Tuple<string, string>>();
    }

    /// <summary>
    /// Converts each Room in elements into one exporter.Build call. Non-room elements are ignored,
    /// and zero-area rooms are logged with the caller's suffix and skipped. Because the mesh path
    /// passes a null view, its geometry comes from SpatialElementGeometryCalculator.
    /// </summary>
    private static void ExportRooms(Document document, BoundsElementWriter writer, IDocumentExporter exporter, string suffix, IEnumerable<Element> elements)
    {
        Autodesk.Revit.DB.Architecture.Room room = null;
        double area;
        foreach (Element element in elements)
        {
            Autodesk.Revit.DB.Architecture.Room candidate = element as Autodesk.Revit.DB.Architecture.Room;
            if (candidate == null)
            {
                continue;
            }
            room = candidate;
            // The linear conversion is applied twice so that its factor is squared, as an area
            // needs; if it scales by 0.3048, then 100 sq ft becomes 100 × 0.3048 × 0.3048 ≈ 9.29
            // m².
            double areaInSquareMeters = UnitConversion.FeetToMeters(UnitConversion.FeetToMeters(room.Area));
            if (areaInSquareMeters == 0.0)
            {
                exporter.Log("跳过: 面积为0 - " + element.Name + suffix);
            }
            else
            {
                area = areaInSquareMeters;
                // Every room carries the same three fixed items: "id" holds the element name,
                // "FJH" the room number, and "FJMJ" the converted area built by the exporter.
                List<StringPair> items = new List<StringPair>();
                items.Add(new StringPair("id", element.Name));
                items.Add(new StringPair("FJH", room.Number));
                items.Add(exporter.CreateItem("FJMJ", area));
                List<Quad> parameters = GetParameterPairs(room, exporter.GetProperties());
                // The primary table mode picks the shape format: Outline sends boundary loops,
                // Mesh sends floor triangles plus their height range, and any other mode throws
                // NotSupportedException.
                AreaMode mode = exporter.GetPrimaryTable();
                if (mode != AreaMode.Mesh)
                {
                    if (mode != AreaMode.Outline)
                    {
                        throw new NotSupportedException();
                    }
                    List<List<Double2>> loops = GetBoundaryLoops(room, writer);
                    exporter.Build(element.UniqueId, items, parameters, loops, area);
                }
                else
                {
                    double minHeight;
                    double maxHeight;
                    List<Triangle2D> triangles = GetFloorTriangles(document, null, room, writer, exporter, out minHeight, out maxHeight);
                    exporter.Build(element.UniqueId, items, parameters, triangles, area, minHeight, maxHeight);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors ExportRooms for Area elements but reads the secondary table mode and passes the
    /// given plan view, so mesh geometry comes from the element's view-dependent geometry. Only the
    /// Outline path forwards a converted area value.
    /// </summary>
    private static void ExportAreas(Document document, IDocumentExporter exporter, string suffix, BoundsElementWriter writer, IEnumerable<Element> elements, ViewPlan view)
    {
        Area area = null;
        foreach (Element element in elements)
        {
            Area candidate = element as Area;
            if (candidate == null)
            {
                continue;
            }
            area = candidate;
            // The zero test runs on the raw Revit area before any unit conversion, which is fine
            // because a zero stays zero in either unit.
            if (area.Area == 0.0)
            {
                exporter.Log("跳过: 面积为0 - " + area.Name + suffix);
            }
            else
            {
                List<Quad> parameters = GetParameterPairs(area, exporter.GetProperties());
                AreaMode mode = exporter.GetSecondaryTable();
                if (mode != AreaMode.Mesh)
                {
                    if (mode != AreaMode.Outline)
                    {
                        throw new NotSupportedException();
                    }
                    List<List<Double2>> loops = GetBoundaryLoops(area, writer);
                    bool linked = false;
                    // LINQ Contains on the selected values tests whole-string equality, so an area
                    // is linked only when some "F_NAME" value equals "地下" exactly, not merely when
                    // it contains that text.
                    IEnumerable<Quad> nameEntries = parameters.Where(pair => pair.FirstPart == "F_NAME");
                    if (nameEntries.Count<Quad>() > 0 && nameEntries.Select(pair => pair.SecondPart).Contains("地下"))
                    {
                        exporter.Link(area.UniqueId, parameters, loops);
                        linked = true;
                    }
                    if (!linked)
                    {
                        exporter.Attach(area.UniqueId, parameters, loops, UnitConversion.FeetToMeters(UnitConversion.FeetToMeters(area.Area)));
                    }
                }
                else
                {
                    double minHeight;
                    double maxHeight;
                    // Mesh mode computes minHeight and maxHeight but discards them, because this
                    // Attach overload takes only the triangles.
                    List<Triangle2D> triangles = GetFloorTriangles(document, view, area, writer, exporter, out minHeight, out maxHeight);
                    exporter.Attach(area.UniqueId, parameters, triangles);
                }
            }
        }
    }

    /// <summary>
    /// Triangulates every face of the solid and keeps only triangles whose unit normal points
    /// almost straight down (Z below -0.99), projecting them to 2D. The Z range, however, is
    /// widened by the vertices of every triangle, not just the kept ones.
    /// </summary>
    private static void CollectDownwardTriangles(Solid solid, BoundsElementWriter writer, List<Triangle2D> triangles, ref double minZ, ref double maxZ, bool reverseWinding)
    {
        foreach (object face in solid.Faces)
        {
            Mesh mesh = ((Face)face).Triangulate();
            if (mesh != null)
            {
                for (int i = 0; i < mesh.NumTriangles; i++)
                {
                    MeshTriangle meshTriangle = mesh.get_Triangle(i);
                    XYZ vertex = meshTriangle.get_Vertex(0);
                    XYZ xyz;
                    XYZ xyz2;
                    // Swapping vertices 1 and 2 reverses the winding, which flips the sign of the
                    // cross-product normal and so decides which faces pass the downward test.
                    if (reverseWinding)
                    {
                        xyz = meshTriangle.get_Vertex(2);
                        xyz2 = meshTriangle.get_Vertex(1);
                    }
                    else
                    {
                        xyz = meshTriangle.get_Vertex(1);
                        xyz2 = meshTriangle.get_Vertex(2);
                    }
                    minZ = Math.Min(minZ, Math.Min(vertex.Z, Math.Min(xyz.Z, xyz2.Z)));
                    maxZ = Math.Max(maxZ, Math.Max(vertex.Z, Math.Max(xyz.Z, xyz2.Z)));
                    XYZ xyz3 = (xyz - vertex).CrossProduct(xyz2 - vertex).Normalize();
                    if (xyz3.Z < -0.99)
                    {
                        Triangle2D cornerSet = new Triangle2D();
                        for (int j = 0; j < 3; j++)
                        {
                            // Each vertex goes through the same transform as the boundary loops.
                            // For example, a point at (1, 2, 3) m is reordered to (2, 3, 1) before
                            // Origin is subtracted, so Revit's Z ends up in the Y slot.
                            XYZ xyz4 = UnitConversion.FeetToMeters(meshTriangle.get_Vertex(j));
                            xyz4 = new XYZ(xyz4.Y, xyz4.Z, xyz4.X);
                            xyz4 -= writer.Origin;
                            cornerSet.Slots[j].X = writer.AxisU.DotProduct(xyz4);
                            cornerSet.Slots[j].Y = writer.AxisV.DotProduct(xyz4);
                        }
                        triangles.Add(cornerSet);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the downward triangles of a spatial element along with its height range. The range
    /// starts at ±float.MaxValue so the first vertex replaces both bounds. With no view, it uses
    /// the geometry calculator and keeps the original winding; with a view, it walks Solid objects
    /// from get_Geometry and reverses the winding.
    /// </summary>
    private static List<Triangle2D> GetFloorTriangles(Document document, ViewPlan view, SpatialElement spatialElement, BoundsElementWriter writer, IDocumentExporter exporter, out double minHeight, out double maxHeight)
    {
        Options options = null;
        minHeight = 3.4028234663852886E+38;
        maxHeight = -3.4028234663852886E+38;
        List<Triangle2D> list = new List<Triangle2D>();
        try
        {
            if (view == null)
            {
                SpatialElementGeometryCalculator spatialElementGeometryCalculator = new SpatialElementGeometryCalculator(document);
                Solid geometry = spatialElementGeometryCalculator.CalculateSpatialElementGeometry(spatialElement).GetGeometry();
                CollectDownwardTriangles(geometry, writer, list, ref minHeight, ref maxHeight, false);
            }
            else
            {
                options = new Options();
                options.ComputeReferences = true;
                options.IncludeNonVisibleObjects = true;
                options.View = view;
                foreach (GeometryObject geometryObject in spatialElement.get_Geometry(options))
                {
                    if (geometryObject is Solid)
                    {
                        CollectDownwardTriangles(geometryObject as Solid, writer, list, ref minHeight, ref maxHeight, true);
                    }
                }
            }
            // Heights are tracked in raw feet on Revit's Z axis. After the (Y, Z, X) swap that
            // axis lands in the Y component, so Origin.Y is the offset to subtract. If either
            // catch fires, this line is skipped and the heights keep their sentinel values.
            minHeight = UnitConversion.FeetToMeters(minHeight) - writer.Origin.Y;
            maxHeight = UnitConversion.FeetToMeters(maxHeight) - writer.Origin.Y;
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException)
        {
        }
        catch (Exception)
        {
            // A general exception is logged with the element name, while Revit's ArgumentException
            // is swallowed silently; in both cases the triangles collected so far are returned.
            exporter.Log("过滤非有效闭合链,用于跳过边界处理: " + spatialElement.Name);
        }
        return list;
    }

    /// <summary>
    /// Turns each boundary segment loop into a closed list of points in feet. It works with a
    /// sliding previous/current/next window of tessellated curves, starting with previous as the
    /// second-to-last segment and current as the last one. With segments A, B and C, the points
    /// come out as C, A, then B, each without its final point, since that point repeats the next
    /// segment's start.
    /// </summary>
    private static List<List<XYZ>> GetBoundaryLoops(SpatialElement spatialElement)
    {
        SpatialElementBoundaryOptions spatialElementBoundaryOptions = new SpatialElementBoundaryOptions();
        spatialElementBoundaryOptions.StoreFreeBoundaryFaces = false;
        IList<IList<BoundarySegment>> segmentLoops = spatialElement.GetBoundarySegments(spatialElementBoundaryOptions);
        List<List<XYZ>> loops = new List<List<XYZ>>();
        foreach (IList<BoundarySegment> segments in segmentLoops)
        {
            List<XYZ> loop = new List<XYZ>();
            // Wrapping the negative index makes a one-segment loop use that segment as both
            // previous and current.
            int previousIndex = segments.Count - 2;
            if (previousIndex < 0)
            {
                previousIndex += segments.Count;
            }
            int currentIndex = segments.Count - 1;
            if (currentIndex < 0)
            {
                currentIndex += segments.Count;
            }
            IList<XYZ> previous = GetSegmentCurve(segments[previousIndex]).Tessellate();
            IList<XYZ> current = GetSegmentCurve(segments[currentIndex]).Tessellate();
            for (int i = 0; i < segments.Count; i++)
            {
                IList<XYZ> next = GetSegmentCurve(segments[i]).Tessellate();
                if (!(next.Count < 2 || current.Count < 2 || next.Count < 2))
                {
                    // The current curve's ends are trimmed or extended in place. Because current
                    // later becomes previous, the next adjustment sees these already-moved points.
                    AdjustSegmentEnds(previous, current, next, BoundaryMode.Left);
                    if (GetSegmentCurve(segments[i]).IsBound)
                    {
                        for (int j = 0; j < current.Count - 1; j++)
                        {
                            loop.Add(current[j]);
                        }
                        // The window only advances after an emitted bound curve; when a curve is
                        // skipped, the same current is paired with the following segment.
                        previous = current;
                        current = next;
                    }
                }
            }
            loops.Add(loop);
        }
        return loops;
    }

    private static Autodesk.Revit.DB.Curve GetSegmentCurve(BoundarySegment segment)
    {
        Autodesk.Revit.DB.Curve curve = segment.GetCurve();
        return curve;
    }

    /// <summary>
    /// Projects the feet-based loops into the writer's 2D plane, keeping loop order and point order
    /// unchanged.
    /// </summary>
    private static List<List<Double2>> GetBoundaryLoops(SpatialElement spatialElement, BoundsElementWriter writer)
    {
        List<List<Double2>> result = new List<List<Double2>>();
        List<List<XYZ>> loops = GetBoundaryLoops(spatialElement);
        foreach (List<XYZ> loop in loops)
        {
            List<Double2> points = new List<Double2>();
            foreach (XYZ xyz in loop)
            {
                XYZ local = UnitConversion.FeetToMeters(xyz);
                local = new XYZ(local.Y, local.Z, local.X);
                local -= writer.Origin;
                double u = writer.AxisU.DotProduct(local);
                double v = writer.AxisV.DotProduct(local);
                points.Add(new Double2(u, v));
            }
            result.Add(points);
        }
        return result;
    }

    /// <summary>
    /// Collects (name, display value, unit, storage type) tuples. A parameter is kept when
    /// properties is null, when its name is a key in properties, or when its name is one of
    /// "F_NAME", "id" or "FJH". Parameters without a value, or whose display value is null, are
    /// left out.
    /// </summary>
    private static List<Quad> GetParameterPairs(Element element, Dictionary<string, object> properties)
    {
        List<Quad> list = new List<Quad>();
        foreach (Parameter parameter in element.Parameters)
        {
            string name = parameter.Definition.Name;
            if (properties == null || properties.ContainsKey(name) || !(name != "F_NAME") || !(name != "id") || !(name != "FJH"))
            {
                if (parameter.HasValue)
                {
                    string displayValue = RevitDocumentHelpers.GetParameterDisplayValue(parameter, element.Document);
                    if (displayValue != null)
                    {
                        string unit = null;
                        try
                        {
                            // A unit is recorded only for Double or Integer parameters that have a
                            // defined display unit. If reading DisplayUnitType throws, the unit
                            // stays null and the parameter is still added.
                            if (parameter.StorageType != StorageType.ElementId && parameter.StorageType != StorageType.String && parameter.DisplayUnitType != DisplayUnitType.DUT_UNDEFINED)
                            {
                                unit = parameter.DisplayUnitType.ToString();
                            }
                        }
                        catch (Exception)
                        {
                        }
                        list.Add(new Quad(name, displayValue, unit, parameter.StorageType.ToString()));
                    }
                }
            }
        }
        return list;
    }

    public static string SanitizeXmlText(string value)
    {
        string sanitized;
        // A null input is passed through as null without any checking.
        if (value == null)
        {
            sanitized = null;
        }
        else
        {
            // The literal "&nbsp;" text is removed first. VerifyXmlChars then returns the string
            // unchanged or throws if any character is invalid in XML; it does not strip
            // characters.
            value = value.Replace("&nbsp;", string.Empty);
            sanitized = XmlConvert.VerifyXmlChars(value);
        }
        return sanitized;
    }

    /// <summary>
    /// Joins the current polyline to its neighbours in plan. Its start moves to the XY intersection
    /// of the previous curve's last edge with its own first edge, taking Z from the previous curve.
    /// If no intersection is found, the previous curve's end point is inserted as the new start
    /// instead. Its end moves only when its last edge meets the next curve's first edge. Each list
    /// needs at least two points.
    /// </summary>
    private static void AdjustSegmentEnds(IList<XYZ> previous, IList<XYZ> current, IList<XYZ> next, BoundaryMode mode)
    {
        if (mode != BoundaryMode.Left)
        {
            throw new NotSupportedException();
        }
        else
        {
            XYZ xyz = previous[previous.Count - 2];
            XYZ xyz2 = previous[previous.Count - 1];
            XYZ xyz3 = current[0];
            XYZ xyz4 = current[1];
            Double2? intersection = PolygonGeometry.IntersectSegments(new Double2(xyz.X, xyz.Y), new Double2(xyz2.X, xyz2.Y), new Double2(xyz3.X, xyz3.Y), new Double2(xyz4.X, xyz4.Y));
            if (!intersection.HasValue)
            {
                current.Insert(0, xyz2);
            }
            else
            {
                current[0] = new XYZ(intersection.Value.X, intersection.Value.Y, xyz.Z);
            }
            xyz = current[current.Count - 2];
            xyz2 = current[current.Count - 1];
            xyz3 = next[0];
            xyz4 = next[1];
            intersection = PolygonGeometry.IntersectSegments(new Double2(xyz.X, xyz.Y), new Double2(xyz2.X, xyz2.Y), new Double2(xyz3.X, xyz3.Y), new Double2(xyz4.X, xyz4.Y));
            if (intersection.HasValue)
            {
                current[current.Count - 1] = new XYZ(intersection.Value.X, intersection.Value.Y, xyz.Z);
            }
        }
    }

    /// <summary>
    /// Adds a PARA child with id and value attributes for each parameter whose AsString text is
    /// non-empty and whose name is not in excludedNames. Parameters that share a name each produce
    /// their own element.
    /// </summary>
    private void AppendParameterElements(Element element, XElement parent, string[] excludedNames)
    {
        foreach (Parameter parameter in element.Parameters)
        {
            string text = (parameter.AsString() != null) ? parameter.AsString() : string.Empty;
            if (text != string.Empty)
            {
                if (!excludedNames.Contains(parameter.Definition.Name))
                {
                    XElement xelement = new XElement("PARA");
                    xelement.SetAttributeValue("id", parameter.Definition.Name);
                    xelement.SetAttributeValue("value", text);
                    parent.Add(xelement);
                }
            }
        }
    }
}
