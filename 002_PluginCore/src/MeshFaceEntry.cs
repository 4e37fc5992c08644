using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Xml.Linq;

public sealed class MeshFaceEntry : BoundsElementWriter {
    public readonly byte[] Payload;
    public string Label;
    public BoundingBoxUV UvBounds;
    public List<SheetViewports.Placement> Entries = new List<SheetViewports.Placement>();

    public MeshFaceEntry(string key, string name, BoundingBoxUV bounds, XYZ first, XYZ second, XYZ third, double? area, byte[] payload, string label) : base(key, name, bounds, first, second, third, area) {
        this.Payload = payload;
        this.Label = label;
        this.Category = StringResolver.Decode(344093695);
        this.IsClosed = true;
    }

    public Double2 ProjectToUv(XYZ point, SheetViewports.Placement plane) {
        XYZ xyz = UnitConversion.FeetToMeters(point);
        // Reorders the axes so that (x, y, z) becomes (y, z, x), matching the placement frames.
        xyz = new XYZ(xyz.Y, xyz.Z, xyz.X);
        xyz -= plane.Origin;
        // Each coordinate is the component along that axis divided by the axis's squared length,
        // so the axes need not be unit length but must be non-zero. Right (2,0,0) with an offset
        // of (4,0,0) gives 8/4 = 2.
        return new Double2(((plane.RightAxis.DotProduct(xyz)) / (plane.RightAxis.DotProduct(plane.RightAxis))), (plane.UpAxis.DotProduct(xyz)) / (plane.UpAxis.DotProduct(plane.UpAxis)));
    }

    public override XElement ToXml(Vector3D a) {
        SheetViewports.Placement b = default;
        var element = base.ToXml(a);
        element.SetAttributeValue(StringResolver.Decode(344093675), StringResolver.Decode(344093211));
        element.SetAttributeValue(StringResolver.Decode(344093184), TextSanitizer.Sanitize(Label, StringResolver.Decode(344074151)));
        // Writes one child element per placement, each sharing the same payload.
        foreach (var plane in Entries) {
            b = plane;
            element.Add(b.ToXml(Payload, a));
        }
        return element;
    }
}
