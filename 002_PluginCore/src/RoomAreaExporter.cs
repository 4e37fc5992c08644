/*
 * Turns Revit areas and rooms into flat 2D geometry plus a parameter list, hands both to an
 * IRoomExporterV2, and supplies one such exporter, ReportWriter, that gathers the results as XML
 * and writes them to a file. ExportRooms drives the work: it collects parameters with
 * GetParameters and, depending on the exporter's boundary mode, either triangulates
 * downward-facing faces (CreateSpaceBoundariesPreview and LoadRoomGeomFromSolid) or stitches
 * boundary loops into polygons (CreateSpace2DBoundaries and CreateParameterizedSpaceBoundaries).
 * Every point goes through the same chain: feet to meters, an axis permutation that makes Revit Z
 * the second component, subtraction of writer.Origin, addition of offset, and projection onto
 * writer.AxisU and AxisV. ReportWriter keeps a single XML root that Attach and Build append to,
 * and it concatenates error text into its name string. SaveDocument writes whatever the root holds
 * at that moment, so it must come after all Attach and Build calls.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

internal sealed partial class RoomAreaExporter
{
    /// <summary>
    /// Processes the elements one at a time. Errors are reported through the exporter, and the
    /// matching exporter Attach overload gets the geometry, so nothing is returned.
    /// </summary>
    private static void ExportRooms(Document document, IRoomExporterV2 exporter, String exportErrorProperty, BoundsElementWriter writer, IEnumerable<Element> areas, ViewPlan roomBoundingView, XYZ offset)
    {
        foreach (Element element in areas)
        {
            // Elements that are not Area are skipped without an error, unlike zero-area ones
            // below.
            Area area = element as Area;
            if (area == null) continue;

            // Do not export invalid areas
            if (area.Area == 0)
            {
                // The appended exportErrorProperty text follows the area name directly, with no
                // separator added here.
                String message = "Skipped invalid room " + area.Name + exportErrorProperty;
                exporter.AddError(message);
                continue;
            }

            // Get all spatial element parameters.
            List<ParameterRecord> parameters = GetParameters(area, exporter.GetProperties());

            // There is no default branch, so any other boundary mode neither attaches nor reports
            // the area.
            switch (exporter.ExportParameterizedSpaceBoundaries())
            {
                case IFCParameterizedSpaceBoundaries.SpaceBoundaries_Preview:
                    List<Triangle2D> geoms;
                    double minHeight; double maxHeight;
                    // Fills geoms with plan triangles in meters; the heights come back through the
                    // out parameters but are not passed to Attach.
                    geoms = CreateSpaceBoundariesPreview(document, roomBoundingView, area,
                        writer, offset, exporter, out minHeight, out maxHeight);
                    Level level = area.Level;
                    // The level id and the level's ProjectElevation in meters are sent with the
                    // triangles, so the area must have a level.
                    exporter.Attach(area.UniqueId, area.Name,
                        level.Id.IntegerValue, UnitConversion.FeetToMeters(level.ProjectElevation),
                        parameters, geoms);
                    break;
                case IFCParameterizedSpaceBoundaries.SpaceBoundaries_Parameterized:
                    List<List<Double2>> boundaries = CreateSpace2DBoundaries(area, writer, offset);
                    // Applying the linear conversion twice scales by its square, turning square
                    // feet into square meters: 100 sq ft becomes 30.48 and then about 9.29.
                    exporter.Attach(area.UniqueId, parameters, boundaries, UnitConversion.FeetToMeters(UnitConversion.FeetToMeters(area.Area)));
                    break;
            }
        }
    }

    /// <summary>
    /// Triangulates every face, widens minHeight and maxHeight (still in feet) over all triangle
    /// vertices, and keeps only triangles whose normal points almost straight down. Those triangles
    /// are projected into the writer's plan axes and appended to geoms.
    /// </summary>
    static void LoadRoomGeomFromSolid(Solid solid, BoundsElementWriter writer, List<Triangle2D> geoms, ref double minHeight, ref double maxHeight,
        bool hasTransform, XYZ offset)
    {
        foreach (Object o in solid.Faces)
        {
            Mesh m = ((Face)o).Triangulate();
            if (m != null)
            {
                // Faces whose Triangulate returns null add neither triangles nor height range.
                for (int ii = 0; ii < m.NumTriangles; ii++)
                {
                    MeshTriangle triangle = m.get_Triangle(ii);
                    XYZ a = triangle.get_Vertex(0);
                    XYZ b;
                    XYZ c;
                    // Swapping vertices 1 and 2 flips the sign of the cross product below. With
                    // hasTransform true, the faces kept are the ones whose mesh winding gives an
                    // upward normal.
                    if (hasTransform)
                    {
                        b = triangle.get_Vertex(2);
                        c = triangle.get_Vertex(1);
                    }
                    else
                    {
                        b = triangle.get_Vertex(1);
                        c = triangle.get_Vertex(2);
                    }
                    // The heights are updated before the normal test, so walls and ceilings also
                    // widen the height range.
                    minHeight = Math.Min(minHeight, Math.Min(a.Z, Math.Min(b.Z, c.Z)));
                    maxHeight = Math.Max(maxHeight, Math.Max(a.Z, Math.Max(b.Z, c.Z)));
                    XYZ normal = (b - a).CrossProduct(c - a).Normalize();
                    // filter out surfaces with normals not close to the downwards pointing, z-axis
                    if (normal.Z < -0.99)
                    {
                        Triangle2D planTriangle = new Triangle2D();
                        for (int j = 0; j < 3; j++)
                        {
                            // The projection reads vertices 0, 1, 2 in mesh order rather than the
                            // possibly swapped a, b, c, so the stored triangles keep the mesh's
                            // winding.
                            XYZ v = UnitConversion.FeetToMeters(triangle.get_Vertex(j));
                            // The axes are permuted so that Revit Z (height) becomes Y. That is
                            // why height offsets below always use the Y component of Origin
                            // and offset.
                            v = new XYZ(v.Y, v.Z, v.X);
                            v -= writer.Origin;
                            v += offset;
                            // For example, with AxisU (1,0,0) and AxisV (0,0,1), a point at Revit
                            // (2,3,1) m becomes (3,1,2) after the swap and lands at plan (3,2),
                            // before Origin and offset are applied.
                            planTriangle.Slots[j].X = writer.AxisU.DotProduct(v);
                            planTriangle.Slots[j].Y = writer.AxisV.DotProduct(v);
                        }
                        geoms.Add(planTriangle);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike the overload above, this one keeps every triangle of every face, applies no normal
    /// filter and tracks no heights. It uses the same meter conversion, axis swap and plan
    /// projection.
    /// </summary>
    static void LoadRoomGeomFromSolid(Solid solid, BoundsElementWriter writer, List<Triangle2D> geoms,
        bool hasTransform, XYZ offset)
    {
        foreach (Object o in solid.Faces)
        {
            Mesh m = ((Face)o).Triangulate();
            if (m != null)
            {
                for (int ii = 0; ii < m.NumTriangles; ii++)
                {
                    MeshTriangle triangle = m.get_Triangle(ii);
                    Triangle2D gtos = new Triangle2D();
                    for (int j = 0; j < 3; j++)
                    {
                        XYZ v = UnitConversion.FeetToMeters(triangle.get_Vertex(j));
                        v = new XYZ(v.Y, v.Z, v.X);
                        v -= writer.Origin;
                        v += offset;
                        gtos.Slots[j].X = writer.AxisU.DotProduct(v);
                        gtos.Slots[j].Y = writer.AxisV.DotProduct(v);
                    }
                    geoms.Add(gtos);
                }
            }
        }
    }

    /// <summary>
    /// Builds plan triangles for one spatial element and reports its height range in meters through
    /// minHeight and maxHeight. Rooms go through SpatialElementGeometryCalculator. Other spatial
    /// elements use their geometry as seen in roomBoundingView.
    /// </summary>
    static List<Triangle2D> CreateSpaceBoundariesPreview(Document document, ViewPlan roomBoundingView, SpatialElement e, BoundsElementWriter writer,
        XYZ offset, IRoomExporterV2 exporter, out double minHeight, out double maxHeight)
    {
        // These sentinels are replaced by the first vertex height seen; if they survive, no vertex
        // was visited.
        minHeight = float.MaxValue;
        maxHeight = -float.MaxValue;
        List<Triangle2D> geoms = new List<Triangle2D>();
        // Set only by InvalidOperationException, which is the only failure that triggers the
        // mesh-based retry below.
        bool roomFetchFailed = false;
        try
        {
            if (e is Room)
            {
                SpatialElementGeometryCalculator calculator = new SpatialElementGeometryCalculator(document);
                SpatialElementGeometryResults results = calculator.CalculateSpatialElementGeometry(e);
                Solid roomSolid = results.GetGeometry();
                // Solids from the calculator use hasTransform false, so faces whose mesh normal
                // points down are kept.
                LoadRoomGeomFromSolid(roomSolid, writer, geoms, ref minHeight, ref maxHeight, false, offset);

                // Fall back to the room mesh in the bounding view if no floor faces were found.
                if (roomBoundingView != null && geoms.Count == 0 && minHeight < float.MaxValue && maxHeight > -float.MaxValue)
                    AddGeomsFromElementMesh(roomBoundingView, e, writer, offset, geoms);

            }
            else
            {
                // These options match those in AddGeomsFromElementMesh, so non-visible solids in
                // the bounding view are included.
                Options geomOptions = new Options();
                geomOptions.ComputeReferences = true;
                geomOptions.IncludeNonVisibleObjects = true;
                geomOptions.View = roomBoundingView;
                foreach (GeometryObject geomObj in e.get_Geometry(geomOptions))
                {
                    if (geomObj is Solid)
                    {
                        LoadRoomGeomFromSolid((Solid)geomObj, writer, geoms, ref minHeight, ref maxHeight, true, offset);
                    }
                }
            }
            // Converts feet to meters, then applies the same Y shift that vertices get after the
            // axis swap. For example, 10 ft becomes 3.048 m, minus Origin.Y, plus offset.Y.
            minHeight = UnitConversion.FeetToMeters(minHeight) - writer.Origin.Y + offset.Y;
            maxHeight = UnitConversion.FeetToMeters(maxHeight) - writer.Origin.Y + offset.Y;
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException)
        {
        }
        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
        {
            // e.g. any enclosing area with too small a loop may
            // end up generating this exception.
            var message = "Warning: Area '" + e.Name + "' generates InvalidOperationException with SpatialElementGeometryCalculator. Skipping it.";
            ErrorLogger.GetInstance().Log(message, null, false, false);
            roomFetchFailed = true;
        }
        catch (Exception ex)
        {
            // Other failures are reported to the exporter and logged, with no retry, so the caller
            // gets whatever triangles were collected.
            exporter.AddError("Failed to get boundaries for room " + e.Name);
            ErrorLogger.GetInstance().Log(ex.Message, null, false, false);
        }

        // The retry applies only to Room elements and only when a bounding view exists; other
        // elements keep the empty or partial result.
        if (roomFetchFailed)
        {
            Room room = e as Room;
            if (room != null && roomBoundingView != null)
            {
                try
                {
                    // Get the level from the room, because just using the level from the view doesn't always work.
                    Level level = room.Level;
                    double baseOffset = room.BaseOffset;
                    // topBound is the level elevation plus base offset and becomes minHeight. For
                    // example, elevation 10 ft, base offset 0 and unbounded height 9 ft give 3.048
                    // m and 5.7912 m before Origin.Y and offset.Y.
                    double topBound = level.Elevation + baseOffset;
                    double uBound = topBound + room.UnboundedHeight;
                    minHeight = UnitConversion.FeetToMeters(topBound) - writer.Origin.Y + offset.Y;
                    maxHeight = UnitConversion.FeetToMeters(uBound) - writer.Origin.Y + offset.Y;
                    // These triangles come from the unfiltered overload, so every face of the
                    // room's mesh is included.
                    AddGeomsFromElementMesh(roomBoundingView, room, writer, offset, geoms);
                }
                catch (Exception ex)
                {
                    ErrorLogger.GetInstance().Log(ex.Message, null, false, false);
                    exporter.AddError("Failed to get boundaries for room " + e.Name);
                }
            }
        }

        return geoms;
    }

    /// <summary>
    /// Reads the element's geometry as seen in the given view, including non-visible objects, and
    /// appends every triangle of every solid to geoms, which the caller owns. Non-solid geometry
    /// objects are ignored.
    /// </summary>
    private static void AddGeomsFromElementMesh(ViewPlan roomBoundingView, SpatialElement room, BoundsElementWriter writer, XYZ offset, List<Triangle2D> geoms)
    {
        Options geomOptions = new Options();
        geomOptions.ComputeReferences = true;
        geomOptions.IncludeNonVisibleObjects = true;
        geomOptions.View = roomBoundingView;
        GeometryElement ge = room.get_Geometry(geomOptions);
        foreach (GeometryObject geomObj in ge)
        {
            if (geomObj is Solid)
            {
                LoadRoomGeomFromSolid((Solid)geomObj, writer, geoms, true, offset);
            }
        }
    }

    /// <summary>
    /// Returns one closed point list per boundary loop, in feet. The loop's curves are tessellated
    /// and the end of each curve is joined to the start of the next. Loops with fewer than three
    /// segments are dropped.
    /// </summary>
    static List<List<XYZ>> CreateParameterizedSpaceBoundaries(SpatialElement spatialElement)
    {
        SpatialElementBoundaryOptions spatialElementBoundaryOptions = new SpatialElementBoundaryOptions();
        // Boundary segments are gathered with StoreFreeBoundaryFaces off.
        spatialElementBoundaryOptions.StoreFreeBoundaryFaces = false;
        IList<IList<BoundarySegment>> boundarySegs =
            spatialElement.GetBoundarySegments(spatialElementBoundaryOptions);
        List<List<XYZ>> polygons = new List<List<XYZ>>();
        foreach (IList<BoundarySegment> segList in boundarySegs)
        {
            if (segList.Count < 3)
                continue;
            List<XYZ> polygon = new List<XYZ>();
            // Seeding with the last two segments lets the first iteration join the closing edge to
            // the first segment. For segments S0 to S3, the points are appended in the order S3,
            // S0, S1, S2.
            IList<XYZ> prevAPolygon = GetBoundarSegmentWithSameCurveTypeAsHost(segList[segList.Count - 2]).Tessellate();
            IList<XYZ> prevBPolygon = GetBoundarSegmentWithSameCurveTypeAsHost(segList[segList.Count - 1]).Tessellate();

            for (int ii = 0; ii < segList.Count; ii++)
            {
                Curve curve = GetBoundarSegmentWithSameCurveTypeAsHost(segList[ii]);
                IList<XYZ> pts = curve.Tessellate();
                // Curves that tessellate to fewer than two points are skipped entirely and do not
                // take part in the joining.
                if (pts.Count < 2)
                    continue;
                // Only prevBPolygon is changed: its start is moved onto prevA's end and its end
                // onto the current curve's start, so the neighbouring segments share corner
                // points.
                CheckAdjustProfilePolygonToCommonPoint(prevAPolygon, prevBPolygon, pts, IFCExportCleanupMode.None);
                if (GetBoundarSegmentWithSameCurveTypeAsHost(segList[ii]).IsBound)
                {
                    // The last point is left out because the next segment's first point, already
                    // adjusted, stands in for it.
                    for (int jj = 0; jj < prevBPolygon.Count - 1; jj++)
                    {
                        polygon.Add(prevBPolygon[jj]);
                    }
                    // Unbound curves are adjusted but are neither appended nor shifted into the
                    // previous pair.
                    prevAPolygon = prevBPolygon;
                    prevBPolygon = pts;
                }
            }

            // A loop whose segments were all skipped still adds an empty polygon.
            polygons.Add(polygon);
        }
        return polygons;
    }
    /// <summary>
    /// Returns the segment's curve as it is, with no change of curve type.
    /// </summary>
    private static Curve GetBoundarSegmentWithSameCurveTypeAsHost(BoundarySegment segment)
    {
        return segment.GetCurve();
    }


    /// <summary>
    /// Converts each boundary loop to plan coordinates in meters with the same transform the
    /// triangles use. The result has one polygon per loop, in the same order, and empty loops stay
    /// empty.
    /// </summary>
    static List<List<Double2>> CreateSpace2DBoundaries(SpatialElement spatialElement, BoundsElementWriter writer, XYZ offset)
    {
        List<List<XYZ>> spaceBoundaries = CreateParameterizedSpaceBoundaries(spatialElement);
        List<List<Double2>> polygons = new List<List<Double2>>();
        foreach (var b in spaceBoundaries)
        {
            List<Double2> polygon = new List<Double2>();
            foreach (XYZ b1 in b)
            {
                XYZ v1 = UnitConversion.FeetToMeters(b1);
                v1 = new XYZ(v1.Y, v1.Z, v1.X);
                v1 -= writer.Origin;
                v1 += offset;
                double vx = writer.AxisU.DotProduct(v1);
                double vy = writer.AxisV.DotProduct(v1);
                polygon.Add(new Double2(vx, vy));
            }
            polygons.Add(polygon);
        }
        return polygons;
    }

    /// <summary>
    /// Collects one record per parameter name, in ascending parameter id order. Each record holds
    /// the display value, the display unit name for unit-based double parameters, and the storage
    /// type name.
    /// </summary>
    static List<ParameterRecord> GetParameters(Element element, Dictionary<string, object> filter)
    {
        List<ParameterRecord> propertySetData = new List<ParameterRecord>();
        ParameterSet parameterSet = element.Parameters;
        // Sorting by id makes the output order stable. When two parameters share a name, the check
        // below keeps the one with the lower id.
        var orderParameters = ParameterSetExtensions.SortedParameters(parameterSet, p => p.Id.IntegerValue);
        foreach (Parameter parameter in orderParameters)
        {
            if (parameter.Definition != null)
            {
                string name = parameter.Definition.Name;
                // Filter by name if names provided.
                if (filter != null && !filter.ContainsKey(name))
                    continue;
                // Parameters without a value are dropped, as is one parameter name excluded by a
                // fixed comparison.
                if (parameter.HasValue == false || name == StringResolver.Decode(344070000))
                    continue;

                String value = RevitDocumentHelpers.GetParameterDisplayValue(parameter, element.Document);
                if (value == null)
                    continue;
                String unit = null;
                try
                {
                    if (parameter.StorageType == StorageType.Double
                        && RevitDocumentHelpers.IsUnitBasedType(parameter))
                        unit = parameter.DisplayUnitType.ToString();
                }
                catch (Exception) { }

                if (propertySetData.All(p => p.Head != name))
                {
                    propertySetData.Add(new ParameterRecord(name, value, unit, parameter.StorageType.ToString()));
                }
            }
        }
        return propertySetData;
    }
    /// <summary>
    /// Returns null for null. Otherwise it strips every occurrence of one fixed control character,
    /// then returns the text only if XmlConvert.VerifyXmlChars accepts it; that call throws
    /// XmlException for any remaining invalid character.
    /// </summary>
    public static String RemoveInvalidXmlChars(String value)
    {
        if (value == null)
            return null;
        value = value.Replace(((char)0x19).ToString(), string.Empty);
        return XmlConvert.VerifyXmlChars(value);
    }
    /// <summary>
    /// Joins three consecutive tessellated curves in the XY plane, ignoring Z. The start of prevB
    /// is moved onto its intersection with the last edge of prevA, and the end of prevB onto its
    /// intersection with the first edge of pts. It needs at least two points in each list, and it
    /// edits prevBPolygon in place.
    /// </summary>
    private static void CheckAdjustProfilePolygonToCommonPoint(IList<XYZ> prevAPolygon, IList<XYZ> prevBPolygon, IList<XYZ> pts, IFCExportCleanupMode cleanupMode)
    {
        XYZ startA = prevAPolygon[prevAPolygon.Count - 2];
        XYZ endA = prevAPolygon[prevAPolygon.Count - 1];
        XYZ startB = prevBPolygon[0];
        XYZ endB = prevBPolygon[1];
        Double2? UV = PolygonGeometry.IntersectSegments(new Double2(startA.X, startA.Y), new Double2(endA.X, endA.Y),
            new Double2(startB.X, startB.Y), new Double2(endB.X, endB.Y));

        // When the edges do not meet, prevA's end point is inserted in front so that the curves
        // still connect. When they do meet, prevB's first point is moved there and takes the Z of
        // prevA's second-last point.
        if (!UV.HasValue)
            prevBPolygon.Insert(0, endA);
        else
            prevBPolygon[0] = new XYZ(UV.Value.X, UV.Value.Y, startA.Z);

        // These are read after the possible insertion, so they always refer to prevB's current
        // last edge.
        startA = prevBPolygon[prevBPolygon.Count - 2];
        endA = prevBPolygon[prevBPolygon.Count - 1];
        startB = pts[0];
        endB = pts[1];

        UV = PolygonGeometry.IntersectSegments(new Double2(startA.X, startA.Y), new Double2(endA.X, endA.Y),
            new Double2(startB.X, startB.Y), new Double2(endB.X, endB.Y));

        // When no intersection is found, prevB's end stays as it is; the next call's insertion
        // step then connects it.
        if (UV.HasValue)
            prevBPolygon[prevBPolygon.Count - 1] = new XYZ(UV.Value.X, UV.Value.Y, startA.Z);
    }

    /// <summary>
    /// Adds one child element to errorsProperties for each parameter with a non-empty string value
    /// whose definition name is not in arrayOFAttrNames. Each child carries the name and the value
    /// as attributes, using the same element and attribute names as the property entries Build
    /// writes.
    /// </summary>
    void SaveNote(Element element, XElement errorsProperties, String[] arrayOFAttrNames)
    {
        String value;
        foreach (Parameter parameter in element.Parameters)
        {
            // Parameters that return no string, such as numeric ones, become empty and are
            // skipped.
            if (parameter.AsString() != null)
                value = parameter.AsString();
            else
                value = string.Empty;
            if (value == string.Empty)
                continue;

            if (!arrayOFAttrNames.Contains(parameter.Definition.Name))
            {
                XElement property = new XElement(StringResolver.Decode(344073396));
                property.SetAttributeValue(StringResolver.Decode(344073705), parameter.Definition.Name);
                property.SetAttributeValue(StringResolver.Decode(344073381), value);
                errorsProperties.Add(property);
            }
        }

    }

    /// <summary>
    /// Collects room and area records under one XML root and saves them to outputFolder/fileName.
    /// Build adds to totalArea and RoomCount, and Attach adds to recordCount.
    /// </summary>
    public sealed class ReportWriter : IRoomExporterV2
    {
        /// <summary>
        /// Read from each room in Build to find the phase element it points to.
        /// </summary>
        private const BuiltInParameter RoomPhaseParameter = (BuiltInParameter)(-1012113);
        /// <summary>
        /// Read from each room in Build to find the design option element it points to.
        /// </summary>
        private const BuiltInParameter DesignOptionParameter = (BuiltInParameter)(-1013201);

        /// <summary>
        /// Sum of the areas passed to successful Build calls; GetScaleFactor returns it.
        /// </summary>
        private double totalArea;
        public int RoomCount;
        private int recordCount;
        private string outputFolder;
        private string fileName;
        private string phaseName;
        private string designOptionName;
        private byte[] data;
        private string name;
        /// <summary>
        /// Maps level ids to level names for Attach; a missing or null entry becomes an empty
        /// string.
        /// </summary>
        private Dictionary<int, string> levelNames;
        private XDocument document = new XDocument();
        private XElement root = new XElement(StringResolver.Decode(344066699));

        public ReportWriter(string outputFolder, string fileName, byte[] data, string phaseName, Dictionary<int, string> levelNames, string designOptionName)
        {
            this.designOptionName = designOptionName;
            this.data = data;
            this.outputFolder = outputFolder;
            this.fileName = fileName;
            this.phaseName = phaseName;
            this.levelNames = levelNames;
            // The root is attached at construction, so everything added to it later is part of the
            // saved document.
            document.Add(root);
            SetName(string.Empty);
            RoomCount = 0;
            SetRecordCount(0);
        }

        public IFCParameterizedSpaceBoundaries GetPrimaryTable()
        {
            // Both mode getters return Preview, so ExportRooms always takes the triangle path with
            // this writer.
            return IFCParameterizedSpaceBoundaries.SpaceBoundaries_Preview;
        }

        public IFCParameterizedSpaceBoundaries ExportParameterizedSpaceBoundaries()
        {
            return IFCParameterizedSpaceBoundaries.SpaceBoundaries_Preview;
        }

        public Dictionary<string, object> GetProperties()
        {
            // Null turns off the name filter in GetParameters, so every parameter with a value is
            // collected.
            return null;
        }

        public double GetScaleFactor()
        {
            return totalArea;
        }

        public void SetTotalArea(double value)
        {
            totalArea = value;
        }

        public int GetRecordCount()
        {
            return recordCount;
        }

        public void SetRecordCount(int value)
        {
            recordCount = value;
        }

        public string GetName()
        {
            return name;
        }

        private void SetName(string value)
        {
            name = value;
        }

        public void SetProperty(string key, string value)
        {
            // Setting an existing key replaces its value on the root.
            root.SetAttributeValue(key, value);
        }

        public AttributePair CreateItem(string key, double value)
        {
            // Uses the invariant culture, so the decimal separator does not depend on the
            // machine's locale.
            return new AttributePair(key, value.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture));
        }

        public void AddError(string message)
        {
            // Error messages build up in name, each followed by a fixed separator; GetName returns
            // the whole text so far.
            SetName(GetName() + message + StringResolver.Decode(344074151));
        }

        /// <summary>
        /// Adds one room record unless it has no triangles or fails the phase or design option
        /// filters. On success, it adds area to the total and increments RoomCount.
        /// </summary>
        public void Build(Room room, string id, List<AttributePair> attributes, List<ParameterRecord> parameters, List<Triangle2D> geoms, double area, double minHeight, double maxHeight)
        {
            if (geoms.Count == 0)
                return;

            DesignOption designOption = null;
            try
            {
                // A room is rejected only if its phase parameter points to a Phase with a
                // different name. Rooms without that parameter, or with an invalid id, pass.
                if (phaseName != null)
                {
                    Parameter phaseParameter = room.get_Parameter(RoomPhaseParameter);
                    if (phaseParameter != null && phaseParameter.AsElementId() != ElementId.InvalidElementId)
                    {
                        Phase phase = room.Document.GetElement(phaseParameter.AsElementId()) as Phase;
                        if (phase != null && phase.Name != phaseName)
                            return;
                    }
                }

                // With a design option name set, rooms in the main model (no DesignOption) are
                // rejected, as are rooms whose option has a different name.
                if (designOptionName != null)
                {
                    if (room.DesignOption == null)
                        return;
                    Parameter optionParameter = room.get_Parameter(DesignOptionParameter);
                    if (optionParameter != null && optionParameter.AsElementId() == ElementId.InvalidElementId)
                        return;
                    designOption = room.Document.GetElement(optionParameter.AsElementId()) as DesignOption;
                    if (designOption != null && !designOption.Name.Equals(designOptionName))
                        return;
                }
            }
            catch (Exception)
            {
            }

            XElement roomElement = new XElement(StringResolver.Decode(344106942));
            roomElement.SetAttributeValue(StringResolver.Decode(344106923), id);
            roomElement.SetAttributeValue(StringResolver.Decode(344106969), minHeight.ToString(StringResolver.Decode(344090534), UnitConversion.NumberFormat));
            roomElement.SetAttributeValue(StringResolver.Decode(344106958), maxHeight.ToString(StringResolver.Decode(344090534), UnitConversion.NumberFormat));
            foreach (AttributePair pair in attributes)
            {
                string key = RevitDocumentHelpers.SanitizeXmlText(pair.First);
                string value = RevitDocumentHelpers.SanitizeXmlText(pair.Second);
                roomElement.SetAttributeValue(key, value);
            }

            XElement geometry = CreateGeometryElement(geoms);
            roomElement.Add(geometry);
            // Parameters with null or empty display text are not written. The unit attribute is
            // added only when a unit was found.
            foreach (ParameterRecord parameter in parameters.Where(p => p.Body != null && p.Body.Length != 0))
            {
                XElement property = new XElement(StringResolver.Decode(344073396));
                property.SetAttributeValue(StringResolver.Decode(344073705), RevitDocumentHelpers.SanitizeXmlText(parameter.Head));
                property.SetAttributeValue(StringResolver.Decode(344073381), RevitDocumentHelpers.SanitizeXmlText(parameter.Body));
                if (parameter.Tail != null)
                {
                    property.SetAttributeValue(StringResolver.Decode(344077263), RevitDocumentHelpers.SanitizeXmlText(parameter.Tail));
                }
                roomElement.Add(property);
            }
            root.Add(roomElement);
            SetTotalArea(GetScaleFactor() + area);
            RoomCount++;
        }

        /// <summary>
        /// Flattens all triangles into one text attribute: three x,y pairs per triangle, each
        /// number in invariant culture with fixed separators. Two triangles give six pairs.
        /// </summary>
        private XElement CreateGeometryElement(List<Triangle2D> geoms)
        {
            StringBuilder builder = new StringBuilder();
            foreach (Triangle2D geom in geoms)
            {
                for (int i = 0; i < 3; i++)
                {
                    double x = geom.Slots[i].X;
                    double y = geom.Slots[i].Y;
                    builder.Append(x.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture)
                        + StringResolver.Decode(344106979)
                        + y.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture)
                        + StringResolver.Decode(344073742));
                }
            }
            XElement element = new XElement(StringResolver.Decode(344106987));
            element.SetAttributeValue(StringResolver.Decode(344106523), builder.ToString());
            return element;
        }

        // The outline form of Build writes nothing, as in RoomFileExporter's RoomXmlWriter.
        public void Build(string id, List<AttributePair> attributes, List<ParameterRecord> parameters, List<List<Double2>> boundaries, double area)
        {
        }

        /// <summary>
        /// Like the outline Build, this takes boundary polygons and adds nothing to the document.
        /// </summary>
        public void Attach(string id, List<ParameterRecord> parameters, List<List<Double2>> boundaries, double area)
        {
        }

        /// <summary>
        /// Writes one record with the id, the level name looked up from levelId, the elevation and
        /// the element name, plus the triangle geometry.
        /// </summary>
        public void Attach(string id, string elementName, int levelId, double elevation, List<ParameterRecord> parameters, List<Triangle2D> geoms)
        {
            string levelName;
            if (!levelNames.TryGetValue(levelId, out levelName) || levelName == null)
            {
                levelName = string.Empty;
            }
            XElement element = new XElement(StringResolver.Decode(344106502));
            element.SetAttributeValue(StringResolver.Decode(344106923), id);
            element.SetAttributeValue(StringResolver.Decode(344106550), levelName);
            element.SetAttributeValue(StringResolver.Decode(344106543), elevation.ToString(StringResolver.Decode(344090534), UnitConversion.NumberFormat));
            element.SetAttributeValue(StringResolver.Decode(344073705), elementName);
            // The element has already been built but is not added to the root, so areas without
            // triangles leave no record and do not change recordCount.
            if (geoms.Count == 0)
                return;
            XElement geometry = CreateGeometryElement(geoms);
            element.Add(geometry);
            root.Add(element);
            SetRecordCount(GetRecordCount() + 1);
        }

        public TaggedValue SaveDocument()
        {
            // Path.Combine joins folder and file name. Saving overwrites an existing file and
            // captures only what was added to the root before this call.
            document.Save(Path.Combine(outputFolder, fileName));
            return new TaggedValue(fileName, 1);
        }
    }
}
