/*
 * Holds a sheet element made of a label, a 2D position, a lock flag and two 3D points, and
 * converts it to and from a semicolon-separated line (ToString, Parse) and an XML element (ToXml,
 * FromXml). Parse sets the element's order from a hash instead of reading a field, and FromXml
 * wraps the rebuilt segment in one of two types picked by a kind attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

internal class LineSegment : SheetElement
{
    public string Label;

    public Double2 Position;

    public Vector3D StartPoint;

    public Vector3D EndPoint;

    public bool IsLocked;

    public LineSegment(string label, Double2 position, bool isLocked, Vector3D startPoint, Vector3D endPoint, int order)
    {
        this.Label = label;
        this.Position = position;
        this.IsLocked = isLocked;
        this.StartPoint = startPoint;
        this.EndPoint = endPoint;
        this.Order = order;
    }

    /// <summary>
    /// Supplies the first field of the text line; Parse never reads that field back.
    /// </summary>
    public virtual string GetTypeName()
    {
        return "StraightPanel";
    }

    /// <summary>
    /// Field order here is the order Parse reads back: type;label;posX;posY;locked(0/1);start
    /// x,y,z;end x,y,z. The numbers use invariant format, matching what Parse expects.
    /// </summary>
    public override string ToString()
    {
        return string.Concat(new string[]
        {
            this.GetTypeName(),
            ";",
            this.Label,
            ";",
            this.Position.X.ToString(NumberFormats.Invariant),
            ";",
            this.Position.Y.ToString(NumberFormats.Invariant),
            ";",
            (!this.IsLocked) ? 0.ToString() : 1.ToString(),
            ";",
            this.StartPoint.X.ToString(NumberFormats.Invariant),
            ",",
            this.StartPoint.Y.ToString(NumberFormats.Invariant),
            ",",
            this.StartPoint.Z.ToString(NumberFormats.Invariant),
            ";",
            this.EndPoint.X.ToString(NumberFormats.Invariant),
            ",",
            this.EndPoint.Y.ToString(NumberFormats.Invariant),
            ",",
            this.EndPoint.Z.ToString(NumberFormats.Invariant)
        });
    }

    public override void SetPoint(Double2 offset)
    {
        this.StartPoint.XY += offset;
    }

    public override void SetScale(double factor)
    {
        this.StartPoint *= factor;
        this.Position *= factor;
    }

    public override void FillBounds(Bounds2D bounds)
    {
        bounds.ExpandToInclude(this.StartPoint.XY);
    }

    public override void CollectGeometry(ref List<Double2> points, ref List<int> indices, Bounds2D bounds)
    {
    }

    public static LineSegment Parse(string[] fields)
    {
        // Order is not read from the line: the posX, posY, startX, startY and endX strings are
        // concatenated, hashed and masked with a constant. The array needs at least 11 entries
        // (type, label, posX, posY, locked, start xyz, end xyz), or indexing throws.
        int hash = HashUtilities.ComputeHash(fields[2] + fields[3] + fields[5] + fields[6] + fields[8]) & 15790320;
        // Position goes through float.Parse before widening to double, so it comes back at single
        // precision, while both points are parsed as double.
        return new LineSegment(fields[1], new Double2((double)float.Parse(fields[2], NumberFormats.Invariant), (double)float.Parse(fields[3], NumberFormats.Invariant)), int.Parse(fields[4]) > 0, new Vector3D(double.Parse(fields[5], NumberFormats.Invariant), double.Parse(fields[6], NumberFormats.Invariant), double.Parse(fields[7], NumberFormats.Invariant)), new Vector3D(double.Parse(fields[8], NumberFormats.Invariant), double.Parse(fields[9], NumberFormats.Invariant), double.Parse(fields[10], NumberFormats.Invariant)), hash);
    }

    public override XElement ToXml(bool includeHash)
    {
        object[] attributes = new object[6];
        attributes[0] = new XAttribute("Name", this.Label);
        // The XML names differ from the fields: StartPoint is stored as Normal, EndPoint as XAxis,
        // Position as Center and IsLocked as DirectionRight, and FromXml reads them back by those
        // names.
        attributes[1] = new XAttribute("Normal", this.StartPoint.ToString());
        attributes[2] = new XAttribute("XAxis", this.EndPoint.ToString());
        attributes[3] = new XAttribute("Center", this.Position.ToString());
        attributes[4] = new XAttribute("DirectionRight", this.IsLocked.ToString());
        // When includeHash is false the slot is null, which XElement ignores, so no HashCode
        // attribute is written; when it is true the attribute carries Depth.
        attributes[5] = ((!includeHash) ? null : new XAttribute("HashCode", this.Depth.ToString()));
        return new XElement("kind", attributes);
    }

    internal static LineSegment FromXml(XElement element)
    {
        // Each attribute is read through .Value, and Attribute returns null for a missing name, so
        // any absent attribute throws NullReferenceException; Order is fixed at 0 here.
        LineSegment segment = new LineSegment(element.Attribute("Name").Value, Double2.Parse(element.Attribute("Center").Value), bool.Parse(element.Attribute("DirectionRight").Value), Vector3D.Parse(element.Attribute("Normal").Value), Vector3D.Parse(element.Attribute("XAxis").Value), 0);
        string value = element.Attribute("kind").Value;
        if (!(value == "SD"))
        {
            if (value == "SSD")
            {
                return new ArgumentSet(segment);
            }
        }
        else
        {
            return new TitledPlan(segment);
        }
        // Reached for any kind value other than SD or SSD.
        throw new ArgumentException("Unknown panel type : " + element.Attribute("kind").Value + " , not implemented!");
    }
}
