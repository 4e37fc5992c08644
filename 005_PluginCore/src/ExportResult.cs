/*
 * Extends the base XML export with an optional index, the kind, and the minimum and maximum
 * corners of the bounds. Numbers use the invariant culture, so the output does not change with the
 * system locale.
 */
using System.Globalization;
using System.Xml.Linq;

public class ExportResult : ExportBase
{
   public override string ElementName
   {
      get
      {
         return StringTable.Get(-417520650);
      }
   }

   public override XElement WriteXml(Point3D origin)
   {
      XElement element = base.WriteXml(origin);
      // A zero Index is left out of the element rather than written.
      if (Index != 0)
      {
         element.SetAttributeValue(StringTable.Get(-417520700), Index);
      }
      element.SetAttributeValue(StringTable.Get(-417520684), Kind.ToString());
      // Both corner attributes use the same pair format and numeric format, so the minimum and
      // maximum are written in the same shape.
      element.SetAttributeValue(StringTable.Get(-417520853), string.Format(StringTable.Get(-417520833),
         Bounds.Min.U.ToString(StringTable.Get(-417516654), CultureInfo.InvariantCulture),
         Bounds.Min.V.ToString(StringTable.Get(-417516654), CultureInfo.InvariantCulture)));
      element.SetAttributeValue(StringTable.Get(-417520883), string.Format(StringTable.Get(-417520833),
         Bounds.Max.U.ToString(StringTable.Get(-417516654), CultureInfo.InvariantCulture),
         Bounds.Max.V.ToString(StringTable.Get(-417516654), CultureInfo.InvariantCulture)));
      return element;
   }
}
