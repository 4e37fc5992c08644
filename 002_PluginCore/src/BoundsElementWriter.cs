using System.Xml.Linq;
using System.Globalization;

public class BoundsElementWriter : XmlSerializableBase
{
    public override string GetElementName() => "BIM-kontroll";

    /// <summary>
    /// Extents are written with the invariant culture and ten decimals, so 1.5 always becomes
    /// "1.5000000000" whatever the machine's locale.
    /// </summary>
    public override XElement ToXml(Vector32 offset)
    {
        XElement root = base.ToXml(offset);

        // A zero application number is treated as unset and the attribute is left out.
        if (ApplicationNumber != default(int))
            root.SetAttributeValue("applicationNumber", ApplicationNumber);
        root.SetAttributeValue("geometricAccuracy", GeometricAccuracy.ToString());

        root.SetAttributeValue(StringResolver.Decode(344093845),
            string.Format(StringResolver.Decode(344093825),
            OverallExtents.Min.U.ToString("F10", CultureInfo.InvariantCulture),
            OverallExtents.Min.V.ToString("F10", CultureInfo.InvariantCulture)
            ));
        root.SetAttributeValue(StringResolver.Decode(344093875),
            string.Format(StringResolver.Decode(344093825),
            OverallExtents.Max.U.ToString("F10", CultureInfo.InvariantCulture),
            OverallExtents.Max.V.ToString("F10", CultureInfo.InvariantCulture)
            ));
        return root;
    }
}
