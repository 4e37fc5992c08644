using System.Xml.Linq;
using System.Globalization;

public class BoundsElementWriter : XmlSerializableBase
{
    public int ApplicationNumber;
    public double GeometricAccuracy;
    /// <summary>
    /// Set on the DWFX export of a view and on a sheet, where ExportUtilities marks its drawing
    /// hidden; nothing reads it back.
    /// </summary>
    public bool CropBoxExists;
    /// <summary>
    /// The session's compress (sheet) or overwrite (view) choice, set for a public upload; nothing
    /// reads it back.
    /// </summary>
    public bool ExportFlag;

    public BoundsElementWriter(string name, string label, Autodesk.Revit.DB.BoundingBoxUV uvBounds, Autodesk.Revit.DB.XYZ origin, Autodesk.Revit.DB.XYZ axisU, Autodesk.Revit.DB.XYZ axisV, double? elevation)
        : base(name, label, uvBounds, origin, axisU, axisV, elevation)
    {
    }

    public BoundsElementWriter(string name, string label, Autodesk.Revit.DB.BoundingBoxUV uvBounds, Autodesk.Revit.DB.XYZ origin, Autodesk.Revit.DB.XYZ axisU, Autodesk.Revit.DB.XYZ axisV, double? elevation, Autodesk.Revit.DB.XYZ normalVector)
        : base(name, label, uvBounds, origin, axisU, axisV, elevation, normalVector)
    {
    }

    public override string GetTagName() => "BIM-kontroll";

    /// <summary>
    /// Extents are written with the invariant culture and ten decimals, so 1.5 always becomes
    /// "1.5000000000" whatever the machine's locale.
    /// </summary>
    public override XElement ToXml(Vector3D offset)
    {
        XElement root = base.ToXml(offset);

        // A zero application number is treated as unset and the attribute is left out.
        if (ApplicationNumber != default(int))
            root.SetAttributeValue("applicationNumber", ApplicationNumber);
        root.SetAttributeValue("geometricAccuracy", GeometricAccuracy.ToString());

        root.SetAttributeValue(StringResolver.Decode(344093845),
            string.Format(StringResolver.Decode(344093825),
            UvBounds.Min.U.ToString("F10", CultureInfo.InvariantCulture),
            UvBounds.Min.V.ToString("F10", CultureInfo.InvariantCulture)
            ));
        root.SetAttributeValue(StringResolver.Decode(344093875),
            string.Format(StringResolver.Decode(344093825),
            UvBounds.Max.U.ToString("F10", CultureInfo.InvariantCulture),
            UvBounds.Max.V.ToString("F10", CultureInfo.InvariantCulture)
            ));
        return root;
    }
}
