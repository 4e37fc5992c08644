/*
 * Holds a sheet of faces and writes it to XML, copies scene data into arrays, and passes progress
 * values to an optional callback. Each face stores a UV rectangle and a local frame: an origin and
 * two axis vectors. The sheet's XML gets one boundary child per face, and FromXml reads a boundary
 * back, removing the offset that ToXml added to the origin. ParallelSceneBuilder copies vertex
 * keys into arrays and builds node, edge and channel views in parallel. ProgressNotifier returns
 * two UserSession2 values and calls its handler when set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml.Linq;

internal sealed class TexturedMesh : SheetViewport
{
    public string Label2;
    public BoundingBox2 Origin2;
    public List<MeshFace> Faces = new List<MeshFace>();

    public TexturedMesh(string projectFile, string projectGuid, BoundingBox2 bounds, Point3D offsetVector, Point3D rotation, Point3D flip, double? tolerance, string label)
        : base(projectFile, projectGuid, bounds, offsetVector, rotation, flip, tolerance)
    {
        Label2 = label;
        SheetName = "Calbedex_BIM_CWA_Project";
        IsVisible = true;
    }

    public override string ElementKind
    {
        get { return ""; }
    }

    /// <summary>
    /// Scales the point with ScaleToMetres, reorders its axes, and makes it relative to PositionA.
    /// It then projects onto PositionB and PositionC, dividing each dot product by that axis's
    /// squared length, so U and V count multiples of the axis vector. For example, with PositionB
    /// (2,0,0) and relative vector (1,0,0), U is 2/4 = 0.5.
    /// </summary>
    public Double2 ToUv(Point3D point, MeshFace face)
    {
        Point3D local = LengthConverter.ScaleToMetres(point);
        // Cycles the components so the new X is the old Y, Y is Z and Z is X, before subtracting
        // PositionA.
        local = new Point3D(local.Y, local.Z, local.X);
        local -= face.PositionA;
        return new Double2(face.PositionB.Dot(local) / face.PositionB.Dot(face.PositionB), face.PositionC.Dot(local)
            / face.PositionC.Dot(face.PositionC));
    }

    /// <summary>
    /// The base element gets the version and the sanitized Label2, then one boundary child per face
    /// in list order.
    /// </summary>
    public override XElement ToXml(Point3D offset)
    {
        XElement element = base.ToXml(offset);
        element.SetAttributeValue("SchemaVersion", "2");
        element.SetAttributeValue("ModelGuid", TextSanitizer.ApplyReplacements
            (Label2, ""));
        foreach (MeshFace face in Faces)
        {
            element.Add(face.ToXml(offset));
        }
        return element;
    }

    public sealed class MeshFace
    {
        public string Id;
        public string Label;
        public bool IsVisible;
        public Double2 UvFirst;
        public Double2 UvSecond;
        public Point3D PositionA;
        public Point3D PositionB;
        public Point3D PositionC;

        /// <summary>
        /// Signed area of the UV rectangle: (0,0) to (2,3) gives 6, and the result turns negative
        /// when UvSecond is below UvFirst on exactly one axis.
        /// </summary>
        public double ComputeUvArea()
        {
            double width = UvSecond.X - UvFirst.X;
            double area = width * (UvSecond.Y - UvFirst.Y);
            return area;
        }

        public XElement ToXml(Point3D offset)
        {
            XElement element = new XElement("boundary");
            element.SetAttributeValue("p0", LengthConverter.FormatPoint2D(UvFirst));
            element.SetAttributeValue("p1", LengthConverter.FormatPoint2D(UvSecond));
            element.SetAttributeValue("uniqueId", TextSanitizer.ApplyReplacements
                (Label, ""));
            element.SetAttributeValue("elementId", Id);
            // Only the origin is shifted by the offset; the two axes are written as stored.
            element.SetAttributeValue("localOrigin", LengthConverter.FormatPoint3D(PositionA + offset.Vector));
            element.SetAttributeValue("localX", LengthConverter.FormatPoint3D(PositionB));
            element.SetAttributeValue("localY", LengthConverter.FormatPoint3D(PositionC));
            // isVirtual is written only when true, because FromXml treats the attribute's presence
            // alone as true.
            if (IsVisible)
            {
                element.SetAttributeValue("isVirtual", IsVisible);
            }
            return element;
        }

        /// <summary>
        /// Each value is split on single spaces and parsed with the invariant culture. Only the
        /// first two or three numbers are used. A missing attribute gives a null from Attribute, so
        /// reading .Value throws.
        /// </summary>
        public static MeshFace FromXml(XElement element, Point3D offset)
        {
            string[] firstParts = element.Attribute("p0").Value.Split(' ');
            List<double> firstValues = firstParts.Select(value => double.Parse(value, provider:
                CultureInfo.InvariantCulture)).ToList();
            Double2 uvFirst = new Double2(firstValues[0], firstValues[1]);
            string[] secondParts = element.Attribute("p1").Value.Split(' ');
            List<double> secondValues = secondParts.Select(value => double.Parse(value, provider: CultureInfo
                .InvariantCulture)).ToList();
            Double2 uvSecond = new Double2(secondValues[0], secondValues[1]);
            string[] originParts = element.Attribute("localOrigin").Value.Split(' ');
            List<double> originValues = originParts.Select(value => double.Parse(value, provider: CultureInfo.InvariantCulture)).ToList();
            // Subtracting the offset reverses the shift ToXml applied to localOrigin, so a written
            // and re-read face keeps its origin.
            Point3D positionA = new Point3D(originValues[0], originValues[1], originValues[2]) - offset;
            string[] localXParts = element.Attribute("localX").Value.Split(' ');
            List<double> localXValues = localXParts.Select(value => double.Parse(value, provider: CultureInfo.InvariantCulture)).ToList();
            Point3D positionB = new Point3D(localXValues[0], localXValues[1], localXValues[2]);
            List<double> localYValues = element.Attribute("localY").Value.Split(' ').Select(value => double.Parse
                (value, provider: CultureInfo.InvariantCulture)).ToList();
            Point3D positionC = new Point3D(localYValues[0], localYValues[1], localYValues[2]);
            return new MeshFace()
            {
                Id = element.Attribute("elementId").Value,
                Label = element.Attribute("uniqueId").Value,
                IsVisible = element.Attribute("isVirtual") != null,
                UvFirst = uvFirst,
                UvSecond = uvSecond,
                PositionA = positionA,
                PositionB = positionB,
                PositionC = positionC
            };
        }
    }
}

internal sealed class ParallelSceneBuilder
{
    /// <summary>
    /// Filled in source vertex order, so index i in StartKeys and EndKeys belongs to source vertex
    /// i.
    /// </summary>
    public uint[] StartKeys;
    public uint[] EndKeys;
    public NodeView[] Nodes;
    public EdgeView[] Edges;
    public Channel[] Faces;

    public ParallelSceneBuilder(SceneDocument source, Double2 offset)
    {
        StartKeys = new uint[source.Vertices.Count];
        EndKeys = new uint[source.Vertices.Count];
        for (int index = 0; index < source.Vertices.Count; index++)
        {
            VertexRecord vertex = source.Vertices[index];
            StartKeys[index] = vertex.StartKey;
            EndKeys[index] = vertex.EndKey;
        }
        // The arrays are sized before the parallel loops, so each iteration writes only its own
        // slot and needs no locking.
        Nodes = new NodeView[source.Nodes.Count];
        Edges = new EdgeView[source.Edges.Count];
        Faces = new Channel[source.Channels.Count];
        // Parallel.For returns only after all its iterations finish, so all three arrays are
        // filled when the constructor returns.
        Parallel.For(0, source.Nodes.Count, index => Nodes[index] = new NodeView(source.Nodes[index], offset));
        Parallel.For(0, source.Edges.Count, index => Edges[index] = new EdgeView(source.Edges[index], offset));
        Parallel.For(0, source.Channels.Count, index => Faces[index] = new Channel(source.Channels[index], offset));
    }
}

[ComVisible(false)]
public sealed class ProgressNotifier : ComHost
{
    /// <summary>
    /// When null, RaiseProgress does nothing.
    /// </summary>
    internal Action<double> ProgressHandler;

    public string GetVersionText()
    {
        return UserSession2.GetUserToken();
    }

    public int? GetTimeout()
    {
        return UserSession2.GetSiteId();
    }

    public void RaiseProgress(double value)
    {
        // Copying the delegate to a local means a handler cleared after the null check is not
        // invoked as null.
        Action<double> handler = ProgressHandler;
        if (handler == null)
        {
            return;
        }
        handler(value);
    }
}
