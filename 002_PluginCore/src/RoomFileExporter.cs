/*
 * Turns Revit area elements into flat geometry in an annotation's plane, together with their
 * parameters, and writes rooms and elements as XML through RoomXmlWriter. AddRoomsPlan drives the
 * export: it gathers parameters with GetParameters, then asks the exporter which mode to use. In
 * face mode, GetSpatialElementFaces triangulates solids and falls back to view geometry when
 * needed. In volume mode, convertXYZ builds boundary polygons through GetSpatialElementFaces2D and
 * UpdateCurve. Every point goes through the same transform: feet to meters, axis reorder to (Y, Z,
 * X), subtract the annotation origin, add shiftOrigin, then project onto AxisX and AxisY.
 * RoomXmlWriter collects nodes under one root, and SaveDocument must run after all Build and
 * Attach calls.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

internal sealed partial class RoomFileExporter
{
    /// <summary>
    /// Sends each Area in spatialElements to the exporter, in the form that the exporter's
    /// ExportRoomsAs selects; roomPlan is used only by the face branch.
    /// </summary>
    static void AddRoomsPlan(Document doc, IRoomExporter exporter, string warningHeader, MapAnnotation annotation, IEnumerable<Element> spatialElements, ViewPlan roomPlan, XYZ shiftOrigin)
    {
        foreach (Element element in spatialElements)
        {
            // Elements that are not Area instances are skipped without a message.
            Area roomElement = element as Area;
            if (roomElement == null) continue;
            // Zero-area elements get a warning built from the element name and warningHeader, and
            // nothing is attached for them.
            if (roomElement.Area == 0)
            {
                exporter.AddMessage(StringResolver.Decode(344073230) + roomElement.Name + warningHeader);
                continue;
            }

            // A null property dictionary from the exporter makes GetParameters keep every
            // parameter.
            List<TextQuad> paramList = GetParameters(roomElement, exporter.GetProperties());

            String uniqueID = roomElement.UniqueId;
            // Modes other than RoomFace and RoomVolume fall through without attaching anything.
            switch (exporter.ExportRoomsAs())
            {
                case CalculationMode.RoomFace:
                    double roomZ, roomZTop;
                    List<Triangle2D> faces = GetSpatialElementFaces(doc, roomPlan, roomElement, annotation, shiftOrigin, exporter, out roomZ, out roomZTop);
                    Level level = roomElement.Level;
                    // The level id is passed as its integer value, and the level elevation is
                    // converted to meters before it is passed.
                    exporter.Attach(uniqueID, roomElement.Name, level.Id.IntegerValue, UnitConversion.FeetToMeters(level.ProjectElevation), paramList, faces);
                    break;
                case CalculationMode.RoomVolume:
                    List<List<Double2>> myBorderList = convertXYZ(roomElement, annotation, shiftOrigin);
                    // The conversion is applied twice, once for each length dimension of the area
                    // value.
                    exporter.Attach(uniqueID, paramList, myBorderList, UnitConversion.FeetToMeters(UnitConversion.FeetToMeters(roomElement.Area)));
                    break;
            }
        }
    }

    /*
     * Add the downward facing triangles of the solid and track the lowest and highest z value
     **/
    static void AddImplicitFaces(Solid roomSolid, MapAnnotation annotation, List<Triangle2D> faceList, ref double minZ, ref double maxZ, bool flipped, XYZ shiftOrigin)
    {
        // Takes only triangles whose normal points straight down, but widens the min/max Z range
        // from every vertex of every triangle, in feet.
        foreach (Face face in roomSolid.Faces)
        {
            Mesh mesh = face.Triangulate();
            if (mesh == null) continue;

            for (int i = 0; i < mesh.NumTriangles; i++)
            {
                MeshTriangle t = mesh.get_Triangle(i);

                XYZ v0 = t.get_Vertex(0);
                XYZ v1, v2;
                // Swapping vertices 1 and 2 reverses the winding, which flips the sign of the
                // normal tested below; the projected triangle still uses the mesh's own vertex
                // order.
                if (flipped)
                {
                    v1 = t.get_Vertex(2);
                    v2 = t.get_Vertex(1);
                }
                else
                {
                    v1 = t.get_Vertex(1);
                    v2 = t.get_Vertex(2);
                }
                minZ = Math.Min(minZ, Math.Min(v0.Z, Math.Min(v1.Z, v2.Z)));
                maxZ = Math.Max(maxZ, Math.Max(v0.Z, Math.Max(v1.Z, v2.Z)));

                // A normalized Z below -0.99 keeps faces within about 8 degrees of straight down,
                // such as a floor seen from inside the room solid.
                if ((v1 - v0).CrossProduct(v2 - v0).Normalize().Z < -0.99)
                {
                    Triangle2D triangle = new Triangle2D();
                    for (int j = 0; j < 3; j++)
                    {
                        XYZ vert = UnitConversion.FeetToMeters(t.get_Vertex(j));
                        // The Revit axes are reordered so that elevation becomes the second
                        // component; for example, meters (x=2, y=5, z=3) become (5, 3, 2) before
                        // the origin is subtracted and the shift added.
                        Vector3D maxPos = new Vector3D(vert.Y, vert.Z, vert.X);
                        maxPos -= annotation.Origin;
                        maxPos += new Vector3D(shiftOrigin.X, shiftOrigin.Y, shiftOrigin.Z);
                        triangle.Slots[j].X = annotation.AxisX.Dot(maxPos);
                        triangle.Slots[j].Y = annotation.AxisY.Dot(maxPos);
                    }
                    faceList.Add(triangle);
                }
            }
        }
    }

    /// <summary>
    /// Projects every triangle of every face into the annotation plane without a normal filter; it
    /// is used as the fallback in AddFaces.
    /// </summary>
    static void AddTriangles(Solid solid, MapAnnotation annotation, List<Triangle2D> faceList, bool flipped, XYZ shiftOrigin)
    {
        foreach (Face face in solid.Faces)
        {
            Mesh mesh = face.Triangulate();
            if (mesh == null) continue;

            for (int i = 0; i < mesh.NumTriangles; i++)
            {
                MeshTriangle t = mesh.get_Triangle(i);
                Triangle2D triangle = new Triangle2D();
                for (int j = 0; j < 3; j++)
                {
                    XYZ vert = UnitConversion.FeetToMeters(t.get_Vertex(j));
                    Vector3D maxPos = new Vector3D(vert.Y, vert.Z, vert.X);
                    maxPos -= annotation.Origin;
                    maxPos += new Vector3D(shiftOrigin.X, shiftOrigin.Y, shiftOrigin.Z);
                    triangle.Slots[j].X = annotation.AxisX.Dot(maxPos);
                    triangle.Slots[j].Y = annotation.AxisY.Dot(maxPos);
                }
                faceList.Add(triangle);
            }
        }
    }

    /*
     * Compute a list of faces 
     **/
    static List<Triangle2D> GetSpatialElementFaces(Document doc, ViewPlan viewPlan, SpatialElement roomElement, MapAnnotation annotation, XYZ shiftOrigin, IRoomExporter ex, out double roomZ, out double roomZTop)
    {
        // Sentinels, so the first vertex seen replaces both bounds; they stay unchanged if no mesh
        // yields a triangle.
        roomZ = float.MaxValue;
        roomZTop = -float.MaxValue;
        List<Triangle2D> faceList = new List<Triangle2D>();

        bool roomNotFound = false;
        try
        {
            // Rooms use the calculated spatial geometry, which is not flipped; other spatial
            // elements use view geometry with flipped winding.
            if (roomElement is Room)
            {
                Solid roomSolid = new SpatialElementGeometryCalculator(doc).CalculateSpatialElementGeometry(roomElement).GetGeometry();
                AddImplicitFaces(roomSolid, annotation, faceList, ref roomZ, ref roomZTop, false, shiftOrigin);
                // The fallback runs only when vertices were seen but none faced down, and only if
                // a plan view is available.
                if (viewPlan != null && faceList.Count == 0 && roomZ < float.MaxValue && roomZTop > -float.MaxValue)
                {
                    AddFaces(viewPlan, roomElement, annotation, shiftOrigin, faceList);
                }
            }
            else
            {
                Options opt = new Options();
                opt.ComputeReferences = true;
                opt.IncludeNonVisibleObjects = true;
                opt.View = viewPlan;

                foreach (GeometryObject obj in roomElement.get_Geometry(opt))
                {
                    if (obj is Solid)
                        AddImplicitFaces(obj as Solid, annotation, faceList, ref roomZ, ref roomZTop, true, shiftOrigin);
                }
            }
            // The Z bounds go into the same frame as the second transformed component, so they
            // line up with annotation.Origin.Y and shiftOrigin.Y.
            roomZ = UnitConversion.FeetToMeters(roomZ) - annotation.Origin.Y + shiftOrigin.Y;
            roomZTop = UnitConversion.FeetToMeters(roomZTop) - annotation.Origin.Y + shiftOrigin.Y;
        }
        catch (Autodesk.Revit.Exceptions.ArgumentException)
        {
        }
        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
        {
            // An invalid-operation failure is logged and triggers the level-based fallback below;
            // an argument failure returns whatever faces were gathered, with no message.
            ErrorLogger.GetInstance().Log("Failed to retrieve room geometry: '" + roomElement.Name + StringResolver.Decode(344106673), null, false, false);
            roomNotFound = true;
        }
        catch (Exception e)
        {
            ex.AddMessage(StringResolver.Decode(344073312) + roomElement.Name);
            ErrorLogger.GetInstance().Log(e.Message, null, false, false);
        }
        // Only Rooms with a plan view get the fallback; other elements return the possibly empty
        // list.
        if (roomNotFound)
        {
            Room room = roomElement as Room;
            if (room != null && viewPlan != null)
            {
                try
                {
                    // Uses the level elevation plus base offset for the bottom, and adds the
                    // unbounded height for the top, all in feet before conversion.
                    double z = (room.Level.Elevation + room.BaseOffset);
                    double zTop = z + room.UnboundedHeight;
                    roomZ = UnitConversion.FeetToMeters(z) - annotation.Origin.Y + shiftOrigin.Y;
                    roomZTop = UnitConversion.FeetToMeters(zTop) - annotation.Origin.Y + shiftOrigin.Y;
                    AddFaces(viewPlan, room, annotation, shiftOrigin, faceList);
                }
                catch (Exception e)
                {
                    ErrorLogger.GetInstance().Log(e.Message, null, false, false);
                    ex.AddMessage(StringResolver.Decode(344073312) + roomElement.Name);
                }
            }
        }
        return faceList;
    }

    /// <summary>
    /// Collects the element's solids as drawn in viewPlan, including non-visible objects, and adds
    /// all their triangles without filtering.
    /// </summary>
    static void AddFaces(ViewPlan viewPlan, SpatialElement roomElement, MapAnnotation annotation, XYZ shiftOrigin, List<Triangle2D> faceList)
    {
        Options opt = new Options();
        opt.ComputeReferences = true;
        opt.IncludeNonVisibleObjects = true;
        opt.View = viewPlan;

        foreach (GeometryObject obj in roomElement.get_Geometry(opt))
        {
            if (obj is Solid)
                AddTriangles(obj as Solid, annotation, faceList, true, shiftOrigin);
        }
    }

    /// <summary>
    /// Returns one closed polyline per boundary loop, in feet, built by joining tessellated segment
    /// curves end to end.
    /// </summary>
    static List<List<XYZ>> GetSpatialElementFaces2D(SpatialElement roomElement)
    {
        List<List<XYZ>> faces = null;
        SpatialElementBoundaryOptions opts = new SpatialElementBoundaryOptions();
        opts.StoreFreeBoundaryFaces = false;
        IList<IList<BoundarySegment>> segments = roomElement.GetBoundarySegments(opts);
        faces = new List<List<XYZ>>();
        foreach (IList<BoundarySegment> boundary in segments)
        {
            // Loops with fewer than three segments are dropped entirely.
            if (boundary.Count < 3) continue;
            List<XYZ> newBorder = new List<XYZ>();
            // Starts the sliding window on the last two segments, so iteration i processes segment
            // i-1. With four segments s0..s3, the order emitted is s3, s0, s1, s2.
            IList<XYZ> previousPointsArray = GetBoundaryCurve(boundary[boundary.Count - 2]).Tessellate();
            IList<XYZ> nextPointsArray, currentPointsArray = GetBoundaryCurve(boundary[boundary.Count - 1]).Tessellate();
            for (int i = 0; i < boundary.Count; i++)
            {
                nextPointsArray = GetBoundaryCurve(boundary[i]).Tessellate();
                // A segment that tessellates to fewer than two points is skipped, and the window
                // does not advance.
                if (nextPointsArray.Count < 2) continue;
                UpdateCurve(previousPointsArray, currentPointsArray, nextPointsArray, CurveJoin.Intersect);
                // The window advances only when the upcoming segment's curve is bound; otherwise
                // the same current curve is joined again on the next pass.
                if (GetBoundaryCurve(boundary[i]).IsBound)
                {
                    // The last point is left out because UpdateCurve has moved it onto the next
                    // segment's start, which the next curve emits first.
                    for (int j = 0; j < currentPointsArray.Count - 1; j++)
                    {
                        newBorder.Add(currentPointsArray[j]);
                    }
                    previousPointsArray = currentPointsArray;
                    currentPointsArray = nextPointsArray;
                }
            }
            faces.Add(newBorder);
        }

        return faces;
    }

    static Curve GetBoundaryCurve(BoundarySegment segment)
    {
        return segment.GetCurve();
    }

    /*
     * Convert the boundary points of the element from feet to meters. 
     * Points are shifted according to shiftOrigin and projected onto the annotation axes
     **/
    static List<List<Double2>> convertXYZ(SpatialElement roomElement, MapAnnotation annotation, XYZ shiftOrigin)
    {
        // Projects every boundary point with the shared transform; loop order and point order are
        // kept.
        List<List<XYZ>> before = GetSpatialElementFaces2D(roomElement);
        List<List<Double2>> after = new List<List<Double2>>();
        {
            foreach (List<XYZ> face in before)
            {
                List<Double2> projected = new List<Double2>();
                {
                    foreach (XYZ pointInFeet in face)
                    {
                        XYZ point = UnitConversion.FeetToMeters(pointInFeet);
                        Vector3D maxPos = new Vector3D(point.Y, point.Z, point.X);
                        maxPos -= annotation.Origin;
                        maxPos += new Vector3D(shiftOrigin.X, shiftOrigin.Y, shiftOrigin.Z);

                        var px = annotation.AxisX.Dot(maxPos);
                        var py = annotation.AxisY.Dot(maxPos);
                        projected.Add(new Double2(px, py));
                    }
                }
                after.Add(projected);
            }
            return after;
        }
    }

    /// <summary>
    /// Builds name, display value, unit symbol and storage-type records for the element's
    /// parameters, with at most one record per name.
    /// </summary>
    static List<TextQuad> GetParameters(Element el, Dictionary<string, object> names)
    {
        List<TextQuad> myList = new List<TextQuad>();
        ParameterSet parameterSet = el.Parameters;

        // The parameter id is passed as the ordering key.
        foreach (Parameter parameter in ParameterSetExtensions.SortedParameters<int>(parameterSet,
            x => x.Id.IntegerValue) // Preseve parameter order 
            )
        {
            if ((parameter.Definition == null)) continue;

            string name = parameter.Definition.Name;
            // With a non-null filter, only names present as dictionary keys are kept; the
            // dictionary values are ignored.
            if (names != null && !names.ContainsKey(name))
            {
                continue;
            }
            // Parameters without a value, and the IfcGUID parameter, are never exported.
            if (!parameter.HasValue ||
                name == "IfcGUID"
                ) continue;

            string str = RevitDocumentHelpers.GetParameterDisplayValue(parameter, el.Document);
            if (null == str) continue;

            string unitSymbol = null;
            try
            {
                // The unit symbol is set only for unit-based double parameters, as the enum name
                // of the display unit; any failure leaves it null.
                if (parameter.StorageType == StorageType.Double)
                {
                    if (RevitDocumentHelpers.IsUnitBasedType(parameter))
                    {
                        unitSymbol = parameter.DisplayUnitType.ToString();
                    }
                }
            }
            catch (Exception)
            {
                // Catch all to avoid faults.
            }

            // When names repeat, the first parameter in sorted order wins.
            if (myList.All(x => x.FirstText != name))
            {
                myList.Add(new TextQuad(name, str, unitSymbol, parameter.StorageType.ToString()));
            }
        }

        return myList;
    }

    /// <summary>
    /// Returns null for null input. It removes only CRLF pairs, so a lone CR or LF stays, and
    /// XmlConvert.VerifyXmlChars throws if any character is invalid in XML.
    /// </summary>
    public static string SanitizeXmlText(string s)
    {
        if (null == s)
            return null;

        s = s.Replace("\r\n", string.Empty);
        return System.Xml.XmlConvert.VerifyXmlChars(s);
    }

    /// <summary>
    /// Mutates current in place so that its first point meets previous's last segment and its last
    /// point meets next's first segment, using 2D XY intersections. Each list needs at least two
    /// points.
    /// </summary>
    static void UpdateCurve(IList<XYZ> previous, IList<XYZ> current, IList<XYZ> next, CurveJoin join)
    {
        XYZ start = previous[previous.Count - 2];
        XYZ end = previous[previous.Count - 1];
        XYZ nextStart = current[0];
        XYZ nextEnd = current[1];
        Double2? intersection = PolygonGeometry.IntersectSegments(new Double2(start.X, start.Y), new Double2(end.X, end.Y), new Double2(nextStart.X, nextStart.Y), new Double2(nextEnd.X, nextEnd.Y));
        if (!intersection.HasValue)
        {
            // With no intersection, previous's end point is put in front of current to bridge the
            // gap, which makes current one point longer.
            current.Insert(0, end);
        }
        else
        {
            // The intersection keeps the Z of the previous segment's start, since the join is
            // computed in plan only.
            current[0] = new XYZ(intersection.Value.X, intersection.Value.Y, start.Z);
        }

        // These indices are read after the possible insertion above, so they still address
        // current's final segment.
        start = current[current.Count - 2];
        end = current[current.Count - 1];
        nextStart = next[0];
        nextEnd = next[1];
        intersection = PolygonGeometry.IntersectSegments(new Double2(start.X, start.Y), new Double2(end.X, end.Y), new Double2(nextStart.X, nextStart.Y), new Double2(nextEnd.X, nextEnd.Y));
        if (!intersection.HasValue)
        {
            // Without an intersection the end of current is left where it was.
            return;
        }
        current[current.Count - 1] = new XYZ(intersection.Value.X, intersection.Value.Y, start.Z);
    }

    /// <summary>
    /// Adds one child element to parent for each parameter whose AsString value is neither null nor
    /// empty and whose name is not in excludedNames.
    /// </summary>
    private void AddParameters(Element element, XElement parent, string[] excludedNames)
    {
        foreach (Parameter parameter in element.Parameters)
        {
            string value = parameter.AsString() != null ? parameter.AsString() : string.Empty;
            if (value == string.Empty) continue;

            if (!excludedNames.Contains(parameter.Definition.Name))
            {
                XElement param = new XElement(StringResolver.Decode(344073396));
                param.SetAttributeValue(StringResolver.Decode(344073705), parameter.Definition.Name);
                param.SetAttributeValue(StringResolver.Decode(344073381), value);
                parent.Add(param);
            }
        }
    }

    /// <summary>
    /// Builds a single XML document in memory. Build adds room nodes, filtered by phase and design
    /// option, and the face overload of Attach adds element nodes. SaveDocument writes the result.
    /// </summary>
    public sealed class RoomXmlWriter : IRoomExporter
    {
        /// <summary>
        /// The running sum of the areas passed to Build; GetScaleFactor returns it.
        /// </summary>
        private double progress;
        /// <summary>
        /// Counts room nodes actually added by Build.
        /// </summary>
        public int RoomCount;
        /// <summary>
        /// Counts element nodes actually added by Attach.
        /// </summary>
        private int elementCount;
        private string outputFolder;
        private string fileName;
        private string phaseName;
        private string designOptionName;
        private byte[] data;
        /// <summary>
        /// Accumulated warning text, appended by AddMessage and returned by GetName.
        /// </summary>
        private string messages;
        private Dictionary<int, string> levelNames;
        private XDocument document = new XDocument();
        private XElement root = new XElement(StringResolver.Decode(344066699));

        public RoomXmlWriter(string outputFolder, string fileName, byte[] data, string phaseName, Dictionary<int, string> levelNames, string designOptionName)
        {
            this.designOptionName = designOptionName;
            this.data = data;
            this.outputFolder = outputFolder;
            this.fileName = fileName;
            this.phaseName = phaseName;
            this.levelNames = levelNames;
            // The root field is initialized before the constructor body runs, so it already exists
            // when it is added here.
            document.Add(root);
            SetMessages(string.Empty);
            RoomCount = 0;
            SetElementCount(0);
        }

        public CalculationMode GetPrimaryTable()
        {
            return CalculationMode.RoomFace;
        }

        /// <summary>
        /// Always RoomFace, so AddRoomsPlan takes the face branch for this writer.
        /// </summary>
        public CalculationMode ExportRoomsAs()
        {
            return CalculationMode.RoomFace;
        }

        /// <summary>
        /// Null makes GetParameters include every parameter.
        /// </summary>
        public Dictionary<string, object> GetProperties()
        {
            return null;
        }

        public double GetScaleFactor()
        {
            return progress;
        }

        public void SetProgress(double value)
        {
            progress = value;
        }

        public int GetElementCount()
        {
            return elementCount;
        }

        public void SetElementCount(int count)
        {
            elementCount = count;
        }

        public string GetName()
        {
            return messages;
        }

        private void SetMessages(string text)
        {
            messages = text;
        }

        public void SetProperty(string name, string value)
        {
            // The value becomes an attribute on the root; a repeated name overwrites the earlier
            // value.
            root.SetAttributeValue(name, value);
        }

        public NamePair CreateItem(string name, double value)
        {
            return new NamePair(name, value.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture));
        }

        public void Build(string id, List<NamePair> attributes, List<TextQuad> parameters, List<List<Double2>> borders, double area)
        {
        }

        public void AddMessage(string message)
        {
            // Each message is followed by a decoded separator, so messages accumulate in call
            // order.
            SetMessages(GetName() + message + StringResolver.Decode(344074151));
        }

        /// <summary>
        /// Adds a room node only when faces exist and the room passes the phase and design option
        /// filters. A null filter name disables that filter.
        /// </summary>
        public void Build(Room room, string id, List<NamePair> attributes, List<TextQuad> parameters, List<Triangle2D> faces, double area, double bottom, double top)
        {
            if (faces.Count == 0)
            {
                return;
            }

            DesignOption designOption = null;
            // Any exception during filtering is swallowed, and the room is written anyway.
            try
            {
                // A room whose phase parameter is missing or unset is not filtered out by phase.
                if (phaseName != null)
                {
                    Parameter phaseParam = room.get_Parameter(BuiltInParameter.ROOM_PHASE);
                    if (phaseParam != null && phaseParam.AsElementId() != ElementId.InvalidElementId)
                    {
                        Phase phase = room.Document.GetElement(phaseParam.AsElementId()) as Phase;
                        if (phase != null && phase.Name != phaseName)
                        {
                            return;
                        }
                    }
                }
                // When a design option is requested, rooms outside any design option or with an
                // unset option id are skipped.
                if (designOptionName != null)
                {
                    if (room.DesignOption == null)
                    {
                        return;
                    }
                    Parameter optionParam = room.get_Parameter(BuiltInParameter.DESIGN_OPTION_ID);
                    if (optionParam != null && optionParam.AsElementId() == ElementId.InvalidElementId)
                    {
                        return;
                    }
                    designOption = room.Document.GetElement(optionParam.AsElementId()) as DesignOption;
                    if (designOption != null && !designOption.Name.Equals(designOptionName))
                    {
                        return;
                    }
                }
            }
            catch (Exception)
            {
            }

            XElement roomNode = new XElement(StringResolver.Decode(344106942));
            roomNode.SetAttributeValue(StringResolver.Decode(344106923), id);
            // Bottom and top are formatted with UnitConversion.NumberFormat, while CreateItem and
            // CreateTriangleElement use the invariant culture.
            roomNode.SetAttributeValue(StringResolver.Decode(344106969), bottom.ToString(StringResolver.Decode(344090534), UnitConversion.NumberFormat));
            roomNode.SetAttributeValue(StringResolver.Decode(344106958), top.ToString(StringResolver.Decode(344090534), UnitConversion.NumberFormat));
            foreach (NamePair pair in attributes)
            {
                string name = RevitDocumentHelpers.SanitizeXmlText(pair.Primary);
                string value = RevitDocumentHelpers.SanitizeXmlText(pair.Secondary);
                roomNode.SetAttributeValue(name, value);
            }

            roomNode.Add(CreateTriangleElement(faces));
            // Parameters with a null or empty display value are left out, and the unit attribute
            // appears only when a unit symbol was found.
            foreach (TextQuad parameter in parameters.Where(x => x.SecondText != null && x.SecondText.Length != 0))
            {
                XElement param = new XElement(StringResolver.Decode(344073396));
                param.SetAttributeValue(StringResolver.Decode(344073705), RevitDocumentHelpers.SanitizeXmlText(parameter.FirstText));
                param.SetAttributeValue(StringResolver.Decode(344073381), RevitDocumentHelpers.SanitizeXmlText(parameter.SecondText));
                if (parameter.ThirdText != null)
                {
                    param.SetAttributeValue(StringResolver.Decode(344077263), RevitDocumentHelpers.SanitizeXmlText(parameter.ThirdText));
                }
                roomNode.Add(param);
            }
            root.Add(roomNode);
            // Progress grows by the room's area, so after two rooms of 12.5 and 7.5 it reads 20.
            SetProgress(GetScaleFactor() + area);
            RoomCount++;
        }

        /// <summary>
        /// Packs every triangle into one attribute string, three coordinate pairs per triangle; two
        /// triangles give six pairs.
        /// </summary>
        private XElement CreateTriangleElement(List<Triangle2D> triangles)
        {
            StringBuilder builder = new StringBuilder();
            foreach (Triangle2D triangle in triangles)
            {
                for (int i = 0; i < 3; i++)
                {
                    double x = triangle.Slots[i].X;
                    double y = triangle.Slots[i].Y;
                    // Each vertex is written as x, a decoded separator, y, and a decoded
                    // terminator, in invariant culture.
                    builder.Append(x.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture) + StringResolver.Decode(344106979) + y.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture) + StringResolver.Decode(344073742));
                }
            }
            XElement element = new XElement(StringResolver.Decode(344106987));
            element.SetAttributeValue(StringResolver.Decode(344106523), builder.ToString());
            return element;
        }

        public void Attach(string id, List<TextQuad> parameters, List<List<Double2>> borders, double area)
        {
        }

        public void Attach(string id, string name, int levelId, double elevation, List<TextQuad> parameters, List<Triangle2D> faces)
        {
            string levelName;
            // A level id that is missing from levelNames, or mapped to null, gives an empty level
            // name.
            if (!levelNames.TryGetValue(levelId, out levelName) || levelName == null)
            {
                levelName = string.Empty;
            }
            XElement element = new XElement(StringResolver.Decode(344106502));
            element.SetAttributeValue(StringResolver.Decode(344106923), id);
            element.SetAttributeValue(StringResolver.Decode(344106550), levelName);
            element.SetAttributeValue(StringResolver.Decode(344106543), elevation.ToString(StringResolver.Decode(344090534), UnitConversion.NumberFormat));
            element.SetAttributeValue(StringResolver.Decode(344073705), name);
            // With no faces, the node is built but never added to root, and the count is not
            // increased.
            if (faces.Count == 0)
            {
                return;
            }
            element.Add(CreateTriangleElement(faces));
            root.Add(element);
            SetElementCount(GetElementCount() + 1);
        }

        public TaggedValue SaveDocument()
        {
            // XDocument.Save creates or overwrites the file at the combined path; call it only
            // after all rooms and elements are added.
            document.Save(Path.Combine(outputFolder, fileName));
            return new TaggedValue(fileName, 1);
        }
    }
}
