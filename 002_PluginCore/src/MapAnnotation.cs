/*
 * Holds an annotation with titles, 2D bounds, a 3D plane given by an origin and two axes, an
 * optional elevation and a list of labels, and writes it as XML. ToLocalPoint maps a 3D point into
 * the plane's axis coordinates. ToXml extends the base element with one attribute per field and
 * one child element per label, shifting the origin and elevation by the export offset.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using System.Collections.Generic;

internal class MapAnnotation : FileNode
{
    public bool IsLocked;
    public bool IsHidden;
    public string Title, Author, Subject;
    private Bounds2D bounds;
    public Vector3D AxisX, AxisY, Origin;
    public double? Elevation;
    public int Level = 1;
    public string Description, Category, Status, Note;
    public List<ElementLabel> Labels = new List<ElementLabel>();

    public MapAnnotation(string name, string description, Bounds2D bounds, Vector3D origin, Vector3D axisX, Vector3D axisY, double? elevation): base(name)
    {
        this.bounds = bounds;
        Origin = origin;
        AxisX = axisX;
        AxisY = axisY;
        Elevation = elevation;
        Description = description;
    }

    public override string GetTagName()
    {
        return StringResolver.Decode(344093768);
    }

    public Bounds2D GetBounds()
    {
        return bounds;
    }
    /// <summary>
    /// Converts through LengthConversion.VectorToMeters, reorders to (Y, Z, X), subtracts Origin,
    /// then projects onto each axis divided by its squared length, so the axes need not be unit
    /// length: AxisX (2, 0, 0) and local (4, 0, 0) give X = 8 / 4 = 2. A zero-length axis divides
    /// by zero.
    /// </summary>
    public Double2 ToLocalPoint(Vector3D point)
    {
        Vector3D local = LengthConversion.VectorToMeters(point);
        local = new Vector3D(local.Y, local.Z, local.X);
        local -= Origin;
        return new Double2(AxisX.Dot(local) / AxisX.Dot(AxisX), AxisY.Dot(local) / AxisY.Dot(AxisY));
    }

    public override XElement ToXml(Vector3D offset)
    {
        XElement element = base.ToXml(offset);
        // Text fields pass through TextSanitizer with one shared second argument before being
        // written.
        element.SetAttributeValue(StringResolver.Decode(344093462), TextSanitizer.Sanitize(Title, StringResolver.Decode(344074151)));
        element.SetAttributeValue(StringResolver.Decode(344093447), TextSanitizer.Sanitize(Author, StringResolver.Decode(344074151)));
        element.SetAttributeValue(StringResolver.Decode(344093495), TextSanitizer.Sanitize(Subject, StringResolver.Decode(344074151)));
        // Level is written only when it differs from its initial value of 1.
        if (Level != 1)
            element.SetAttributeValue(StringResolver.Decode(344093818), Level);
        element.SetAttributeValue(StringResolver.Decode(344093472), TextSanitizer.Sanitize(Description, StringResolver.Decode(344074151)));
        element.SetAttributeValue(StringResolver.Decode(344065505), TextSanitizer.Sanitize(Category, StringResolver.Decode(344074151)));
        element.SetAttributeValue(StringResolver.Decode(344065040), TextSanitizer.Sanitize(Status, StringResolver.Decode(344074151)));
        // bool.ToString writes True or False.
        element.SetAttributeValue(StringResolver.Decode(344093802), IsHidden.ToString());
        // Coordinates use the invariant culture, so the decimal separator does not depend on the
        // machine's locale.
        element.SetAttributeValue(StringResolver.Decode(344093845), string.Format(StringResolver.Decode(344093825), bounds.Min.X.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture), bounds.Min.Y.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture)));
        element.SetAttributeValue(StringResolver.Decode(344093875), string.Format(StringResolver.Decode(344093825), bounds.Max.X.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture), bounds.Max.Y.ToString(StringResolver.Decode(344089644), CultureInfo.InvariantCulture)));
        // Only the origin is shifted by the export offset; the axes are written unchanged.
        Vector3D origin = Origin + offset.XYZ;
        element.SetAttributeValue(StringResolver.Decode(344093521), string.Format(StringResolver.Decode(344093534), AxisX.X.ToString(StringResolver.Decode(344066777), CultureInfo.InvariantCulture), AxisX.Y.ToString(StringResolver.Decode(344066777), CultureInfo.InvariantCulture), AxisX.Z.ToString(StringResolver.Decode(344066777), CultureInfo.InvariantCulture)));
        element.SetAttributeValue(StringResolver.Decode(344093516), string.Format(StringResolver.Decode(344093534), AxisY.X.ToString(StringResolver.Decode(344066777), CultureInfo.InvariantCulture), AxisY.Y.ToString(StringResolver.Decode(344066777), CultureInfo.InvariantCulture), AxisY.Z.ToString(StringResolver.Decode(344066777), CultureInfo.InvariantCulture)));
        element.SetAttributeValue(StringResolver.Decode(344066734), string.Format(StringResolver.Decode(344093534), origin.X.ToString(StringResolver.Decode(344066777), CultureInfo.InvariantCulture), origin.Y.ToString(StringResolver.Decode(344066777), CultureInfo.InvariantCulture), origin.Z.ToString(StringResolver.Decode(344066777), CultureInfo.InvariantCulture)));
        if (Elevation.HasValue)
        {
            // Elevation is shifted by the offset's Y component alone.
            element.SetAttributeValue(StringResolver.Decode(344093561), (Elevation.Value + offset.Y).ToString(CultureInfo.InvariantCulture));
        }
        element.SetAttributeValue(StringResolver.Decode(344093586), IsLocked.ToString());
        // Note is written as given, and only when it has non-whitespace text.
        if (!String.IsNullOrWhiteSpace(Note))
        {
            element.SetAttributeValue(StringResolver.Decode(344093709), Note);
        }
        foreach (var label in Labels)
        {
            // Each label becomes a child element. Its Text is written as given, while Reference,
            // when present, is sanitized like the other text fields.
            XElement labelElement = new XElement(StringResolver.Decode(344093596));
            labelElement.SetAttributeValue(StringResolver.Decode(344094392), label.X);
            labelElement.SetAttributeValue(StringResolver.Decode(344066272), label.Y);
            labelElement.SetAttributeValue(StringResolver.Decode(344093472), label.Text);
            if (label.Reference != null)
            {
                labelElement.SetAttributeValue(StringResolver.Decode(344090861), TextSanitizer.Sanitize(label.Reference, StringResolver.Decode(344074151)));
            }
            element.Add(labelElement);
        }
        return element;
    }

    /// <summary>
    /// A label's position and text; Reference is optional and is left out of the XML when null.
    /// </summary>
    public sealed class ElementLabel
    {
        public double X, Y;
        public string Text;
        public string Reference;
    }
}
