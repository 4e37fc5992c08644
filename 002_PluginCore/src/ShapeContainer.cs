/*
 * Holds an annotation, locked by its constructor, that carries a tag and a list of rectangles,
 * each lying on a plane given by an origin and two axes, and writes them to XML. ProjectPoint maps
 * a point into one rectangle's plane coordinates, and ComputeArea measures a rectangle in those
 * coordinates. ToXml appends one child element per item to the base annotation's element. FromXml
 * reverses ToXmlElement, subtracting the offset that ToXmlElement added to the origin.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

internal sealed class ShapeContainer : MapAnnotation
{
    public string Tag;
    public Bounds2D Owner;
    /// <summary>
    /// Written in list order by ToXml.
    /// </summary>
    public List<ShapeItem> Items = new List<ShapeItem>();
    public ShapeContainer(string id, string title, Bounds2D bounds, Vector3D first, Vector3D second, Vector3D third, double? value, string tag) : base(id, title, bounds, first, second, third, value)
    {
        Tag = tag;
        Subject = StringResolver.Decode(344093695);
        IsLocked = true;
    }

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetTagName()
	{
		return StringResolver.Decode(344093768);
	}

	public Double2 ProjectPoint(Vector3D point, ShapeItem item)
    {
        // The point is converted to meters and its components rotated so (x, y, z) becomes (y, z,
        // x); for example, (1, 2, 3) becomes (2, 3, 1).
        Vector3D local = LengthConversion.VectorToMeters(point);
        local = new Vector3D(local.Y, local.Z, local.X);
        local -= item.Origin;
        // Each dot product is divided by the axis's squared length, giving coordinates in
        // multiples of that axis, so axes need not be unit length. With AxisX (2, 0, 0) and local
        // (4, 0, 0), X is 8 / 4 = 2. A zero-length axis yields NaN or infinity rather than an
        // exception.
        return new Double2(item.AxisX.Dot(local) / item.AxisX.Dot(item.AxisX), item.AxisY.Dot(local) / item.AxisY.Dot(item.AxisY));
    }

    public override XElement ToXml(Vector3D offset)
    {
        XElement element = base.ToXml(offset);
        element.SetAttributeValue(StringResolver.Decode(344093675), StringResolver.Decode(344093211));
        // The tag passes through TextSanitizer before it is written, as item labels do.
        element.SetAttributeValue(StringResolver.Decode(344093184), TextSanitizer.Sanitize(Tag, StringResolver.Decode(344074151)));
        foreach (var item in Items)
        {
            element.Add(item.ToXmlElement(offset));
        }

        return element;
    }

    public sealed class ShapeItem
    {
        public string Id;
        public string Label;
        public bool IsFlagged;
        public Double2 StartPoint;
        public Double2 EndPoint;
        public Vector3D Origin;
        public Vector3D AxisX;
        public Vector3D AxisY;
        /// <summary>
        /// Signed area in plane coordinates: start (0, 0) and end (2, 3) give 6, while swapping the
        /// two X values gives -6.
        /// </summary>
        public double ComputeArea()
        {
            double width = EndPoint.X - StartPoint.X;
            return width * (EndPoint.Y - StartPoint.Y);
        }

        public XElement ToXmlElement(Vector3D offset)
        {
            XElement element = new XElement(StringResolver.Decode(344106375));
            element.SetAttributeValue(StringResolver.Decode(344106416), LengthConversion.FormatPoint(StartPoint));
            element.SetAttributeValue(StringResolver.Decode(344106430), LengthConversion.FormatPoint(EndPoint));
            element.SetAttributeValue(StringResolver.Decode(344077602), TextSanitizer.Sanitize(Label, StringResolver.Decode(344074151)));
            element.SetAttributeValue(StringResolver.Decode(344066496), Id);
            // Only the origin is shifted by the offset; the axes are written unshifted.
            element.SetAttributeValue(StringResolver.Decode(344066734), LengthConversion.FormatVector(Origin + offset.XYZ));
            element.SetAttributeValue(StringResolver.Decode(344106404), LengthConversion.FormatVector(AxisX));
            element.SetAttributeValue(StringResolver.Decode(344106449), LengthConversion.FormatVector(AxisY));
            // The flag attribute is written only when true; FromXml treats its presence alone as
            // true, whatever value it holds.
            if (IsFlagged)
            {
                element.SetAttributeValue(StringResolver.Decode(344106462), IsFlagged);
            }

            return element;
        }

        public static ShapeItem FromXml(XElement element, Vector3D offset)
        {
            // Each point attribute is a space-separated list parsed with the invariant culture.
            // Extra values are ignored, while a missing attribute, too few values or an empty
            // piece from doubled spaces makes this throw.
            List<double> startValues = (element.Attribute(StringResolver.Decode(344106416)).Value.Split(' ')).Select(new Func<string, double>(d =>
            {
                return double.Parse(d, (CultureInfo.InvariantCulture));
            })).ToList();
            Double2 start = new Double2(startValues[0], startValues[1]);
            List<double> endValues = (element.Attribute(StringResolver.Decode(344106430)).Value.Split(' ')).Select(d =>
            {
                return double.Parse(d, (CultureInfo.InvariantCulture));
            }).ToList();
            Double2 end = new Double2(endValues[0], endValues[1]);
            List<double> originValues = (element.Attribute(StringResolver.Decode(344066734)).Value.Split(' ')).Select(new Func<string, double>(d =>
            {
                return double.Parse(d, (CultureInfo.InvariantCulture));
            })).ToList();
            // Subtracting the offset undoes the shift ToXmlElement applied to the origin, provided
            // the same offset is used both ways.
            Vector3D origin = new Vector3D(originValues[0], originValues[1], originValues[2]) - offset;
            List<double> axisXValues = (element.Attribute(StringResolver.Decode(344106404)).Value.Split(' ')).Select(d =>
            {
                return double.Parse(d, (CultureInfo.InvariantCulture));
            }).ToList();
            Vector3D axisX = new Vector3D(axisXValues[0], axisXValues[1], axisXValues[2]);
            var axisYValues = (element.Attribute(StringResolver.Decode(344106449)).Value.Split(' ')).Select(d =>
            {
                return double.Parse(d, (CultureInfo.InvariantCulture));
            }).ToList();
            Vector3D axisY = new Vector3D(axisYValues[0], axisYValues[1], axisYValues[2]);
            return new ShapeItem
            {
                Id = element.Attribute(StringResolver.Decode(344066496)).Value,
                Label = element.Attribute(StringResolver.Decode(344077602)).Value,
                IsFlagged = (element.Attribute(StringResolver.Decode(344106462)) != null),
                StartPoint = start,
                EndPoint = end,
                Origin = origin,
                AxisX = axisX,
                AxisY = axisY
            };
        }
    }
}
