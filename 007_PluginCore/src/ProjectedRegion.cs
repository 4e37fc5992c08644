using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Autodesk.Revit.DB;

public class ProjectedRegion : FileNode
{
    private bool isScaled;
    public bool IsVisible;
    public bool IsLocked;
    public string Label;
    public string Description;
    public string Code;
    protected BoundingBoxUV UvBox;
    public XYZ UAxis;
    public XYZ VAxis;
    public XYZ Origin;
    public double? Offset;
    public string Tag;
    public string Category;
    public string Reference;
    public string Comment;
    private XYZ normal;
    public int Scale = 1;
    public List<RegionVertex> Vertices = new List<RegionVertex>();

    public ProjectedRegion(String name, String tag, BoundingBoxUV bounds, XYZ origin_, XYZ uAxis_,
        XYZ vAxis_, Double? offset_) : base(name)
    {
        this.UvBox = bounds;
        this.Origin = origin_;
        this.UAxis = uAxis_;
        this.VAxis = vAxis_;
        this.Offset = offset_;
        this.Tag = tag;
    }

    public ProjectedRegion(String name, String tag, BoundingBoxUV bounds, XYZ origin_, XYZ uAxis_,
        XYZ vAxis_, Double? offset_, XYZ axisT) : this(name, tag, bounds, origin_, uAxis_
            , vAxis_, offset_)
    {
        this.SetNormal(axisT);
    }

    public override String GetTagName()
    {
        return "Area";
    }

    public bool IsScaled()
    {
        return this.isScaled;
    }

    private void SetScaled(bool value)
    {
        this.isScaled = value;
    }

    public XYZ GetNormal()
    {
        var temp = this.normal;
        return temp;
    }

    private void SetNormal(XYZ value)
    {
        this.normal = value;
    }

    public BoundingBoxUV GetUvBox()
    {
        return this.UvBox;
    }

    /// <summary>
    /// Maps a model-space point in feet to (u, v) in this region's plane; a result of (1, 0) means
    /// the point sits one UAxis length from Origin along UAxis.
    /// </summary>
    public Double2 ProjectToUv(XYZ position)
    {
        // The axes and Origin are compared in meters, so the feet input is converted before any
        // subtraction.
        XYZ p = UnitConversion.FeetToMeters(position);
        // Components are rotated (X,Y,Z) to (Y,Z,X) before subtracting Origin; the axes and Origin
        // must be stored in that same rotated frame or u and v mix up.
        XYZ absolutOffset = new XYZ(p.Y, p.Z, p.X);
        absolutOffset -= Origin;
        // Dividing by the squared length keeps u in axis units even when UAxis is not unit length,
        // e.g. UAxis (2,0,0) and offset (4,0,0) give u = 2. A zero-length axis divides by zero and
        // gives NaN.
        double u = UAxis.DotProduct(absolutOffset) / UAxis.DotProduct(UAxis);
        double v = VAxis.DotProduct(absolutOffset) / VAxis.DotProduct(VAxis);
        return new Double2(u, v);
    }

    /// <summary>
    /// Runs only once per instance; the scaled flag blocks a second call from dividing vertices and
    /// the box again.
    /// </summary>
    public void Rescale()
    {
        if (IsScaled())
        {
            return;
        }

        // Axes grow by Scale while UV coordinates and the normal shrink by it, so u*UAxis stays
        // the same point; with Scale 1 nothing changes. Scale is an int, so 0 would make every
        // division yield infinity or NaN.
        UAxis = UAxis * Scale;
        VAxis = VAxis * Scale;
        // GetNormal() is null unless the constructor that takes axisT was used.
        if (GetNormal() != null)
        {
            SetNormal(GetNormal() / Scale);
        }
        UvBox = new BoundingBoxUV(UvBox.Min.U / Scale, UvBox.Min.V / Scale, UvBox.Max.U / Scale, UvBox.Max.V / Scale);

        // Vertex coordinates are changed in place, so every holder of these RegionVertex objects
        // sees the rescaled values.
        foreach (RegionVertex vertex in Vertices)
        {
            vertex.UCoord = vertex.UCoord / Scale;
            vertex.VCoord = vertex.VCoord / Scale;
        }

        SetScaled(true);
    }

    /// <summary>
    /// Only Origin is moved by the export offset; the axes are written unchanged because they are
    /// directions.
    /// </summary>
    public override XElement ToXml(Vector3D offset)
    {
        XElement xElement = base.ToXml(offset);
        // The same format string is used for every axis and origin component so all three points
        // share one precision.
        string numberFormat = ResourceDecoder.GetString(1125785373);

        xElement.SetAttributeValue("SharedParameterNordeBex", TextSanitizer.Sanitize(Label, "0000000-0000-0000-0000-000000000000"));
        xElement.SetAttributeValue("SheetNumber", TextSanitizer.Sanitize(Description, "0000000-0000-0000-0000-000000000000"));
        xElement.SetAttributeValue("FullPath", TextSanitizer.Sanitize(Code, "0000000-0000-0000-0000-000000000000"));
        xElement.SetAttributeValue("PointType", TextSanitizer.Sanitize(Tag, "0000000-0000-0000-0000-000000000000"));
        xElement.SetAttributeValue("statusType", TextSanitizer.Sanitize(Category, "0000000-0000-0000-0000-000000000000"));
        xElement.SetAttributeValue("ElemType", TextSanitizer.Sanitize(Reference, "0000000-0000-0000-0000-000000000000"));
        XYZ placedOrigin = Origin + ConversionExtensions.ToXYZ(offset);

        xElement.SetAttributeValue("pointA", string.Format("{0},{1},{2}",
            UAxis.X.ToString(numberFormat, CultureInfo.InvariantCulture),
            UAxis.Y.ToString(numberFormat, CultureInfo.InvariantCulture),
            UAxis.Z.ToString(numberFormat, CultureInfo.InvariantCulture)));
        xElement.SetAttributeValue("pointB", string.Format("{0},{1},{2}",
            VAxis.X.ToString(numberFormat, CultureInfo.InvariantCulture),
            VAxis.Y.ToString(numberFormat, CultureInfo.InvariantCulture),
            VAxis.Z.ToString(numberFormat, CultureInfo.InvariantCulture)));
        xElement.SetAttributeValue("pointO", string.Format("{0},{1},{2}",
            placedOrigin.X.ToString(numberFormat, CultureInfo.InvariantCulture),
            placedOrigin.Y.ToString(numberFormat, CultureInfo.InvariantCulture),
            placedOrigin.Z.ToString(numberFormat, CultureInfo.InvariantCulture)));

        // Elevation is written only when Offset has a value and is shifted by offset.Y, while the
        // other coordinates go through GlobalFieldUtility.
        if (Offset.HasValue)
        {
            xElement.SetAttributeValue("elevation", (Offset.Value + offset.Y).ToString(CultureInfo.InvariantCulture));
        }
        xElement.SetAttributeValue("Overwritte", IsVisible.ToString());
        // The attribute is omitted for an empty or whitespace Comment rather than written empty.
        if (!string.IsNullOrWhiteSpace(Comment))
            xElement.SetAttributeValue("AreaFileGuid", Comment);
        foreach (RegionVertex point in Vertices)
        {

            XElement cloud = new XElement("AreaCloudPoint");
            // Vertex coordinates are written with XElement's own invariant formatting, not with
            // numberFormat, so their precision can differ from pointA, pointB and pointO.
            cloud.SetAttributeValue("XCloudPoint", point.UCoord);
            cloud.SetAttributeValue("YCloudPoint", point.VCoord);
            cloud.SetAttributeValue("PointType", point.Tag);
            if (point.Reference != null)
            {
                cloud.SetAttributeValue("Height", TextSanitizer.Sanitize(point.Reference, "0000000-0000-0000-0000-000000000000"));
            }
            xElement.Add(cloud);
        }
        return xElement;
    }

    public sealed class RegionVertex
    {
        public double UCoord;
        public double VCoord;
        public string Tag;
        public string Reference;
    }
}
