/*
 * A sheet triangle made of three Double2 points that round-trips through a comma-separated text
 * form and an XML element.
 */
using System.Collections.Generic;
using System.Xml.Linq;

internal sealed class TriangleShape : SheetElement
{
    public Double2 PointA;
    public Double2 PointB;
    public Double2 PointC;

    public TriangleShape(Double2 a, Double2 b, Double2 c)
    {
        PointA = a;
        PointB = b;
        PointC = c;
        // New triangles start at Depth -1, and FromXml does not restore Depth, so shapes read from
        // XML keep -1.
        Depth = -1;
    }

    public override string ToString()
    {
        // With A=(1,2), B=(3,4), C=(5,6), the result is "Triangle,1,2,3,4,5,6", formatted with
        // NumberFormats.Invariant so Parse reads it back.
        string[] parts = new string[12];
        parts[0] = "Triangle,";
        parts[1] = PointA.X.ToString(NumberFormats.Invariant);
        parts[2] = ",";
        parts[3] = PointA.Y.ToString(NumberFormats.Invariant);
        parts[4] = ",";
        parts[5] = PointB.X.ToString(NumberFormats.Invariant);
        parts[6] = ",";
        parts[7] = PointB.Y.ToString(NumberFormats.Invariant);
        parts[8] = ",";
        parts[9] = PointC.X.ToString(NumberFormats.Invariant);
        parts[10] = ",";
        parts[11] = PointC.Y.ToString(NumberFormats.Invariant);
        return string.Concat(parts);
    }

    /// <summary>
    /// Moves all three points by offset.
    /// </summary>
    public override void SetPoint(Double2 offset)
    {
        PointA += offset;
        PointB += offset;
        PointC += offset;
    }

    public override void SetScale(double scale)
    {
    }

    public override void FillBounds(Bounds2D bounds)
    {
    }

    public override void CollectGeometry(ref List<Double2> points, ref List<int> indices, Bounds2D bounds)
    {
    }

    /// <summary>
    /// Expects the comma-split ToString output: parts[0] is the "Triangle" tag and
    /// parts[1]..parts[6] hold the coordinates, so fewer than seven parts throws.
    /// </summary>
    public static TriangleShape Parse(string[] parts)
    {
        return new TriangleShape(
            new Double2(double.Parse(parts[1], NumberFormats.Invariant), double.Parse(parts[2], NumberFormats.Invariant)),
            new Double2(double.Parse(parts[3], NumberFormats.Invariant), double.Parse(parts[4], NumberFormats.Invariant)),
            new Double2(double.Parse(parts[5], NumberFormats.Invariant), double.Parse(parts[6], NumberFormats.Invariant)));
    }

    public override XElement ToXml(bool withDepth)
    {
        // When withDepth is false, the null entry is skipped by XElement, so no Depth attribute is
        // written.
        return new XElement("Triangle", new object[]
        {
            new XAttribute("A", PointA.ToString()),
            new XAttribute("B", PointB.ToString()),
            new XAttribute("C", PointC.ToString()),
            withDepth ? new XAttribute("Depth", Depth.ToString()) : null
        });
    }

    internal static TriangleShape FromXml(XElement element)
    {
        // Reads back the A, B and C attributes written by ToXml; a missing attribute makes
        // Attribute return null and the Value access throws.
        return new TriangleShape(
            Double2.Parse(element.Attribute("A").Value),
            Double2.Parse(element.Attribute("B").Value),
            Double2.Parse(element.Attribute("C").Value));
    }
}
