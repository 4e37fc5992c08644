/*
 * Ordered list of 2D points with a vertex average and an XML round trip. ToXml writes one child
 * element per point with X and Y attributes. FromXml reads every child element back, parsing with
 * invariant culture.
 */
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

internal sealed class Polyline
{
	private System.Collections.Generic.List<Vector2D2> points = new System.Collections.Generic.List<Vector2D2>();

	/// <summary>
	/// Keeps the given list itself, so later changes to that list show in this polyline.
	/// </summary>
	public Polyline(System.Collections.Generic.List<Vector2D2> points)
	{
		SetPoints(points);
	}

	public Polyline()
	{
	}

	public Polyline(Vector2D2 a, Vector2D2 b)
	{
		SetPoints(new System.Collections.Generic.List<Vector2D2>());
		GetPoints().Add(a);
		GetPoints().Add(b);
	}

	public System.Collections.Generic.List<Vector2D2> GetPoints() => points;

	private void SetPoints(System.Collections.Generic.List<Vector2D2> value)
	{
		points = value;
	}

	public Vector2D2 Centroid()
	{
		Vector2D2 result = new Vector2D2(0.0, 0.0);
		foreach (Vector2D2 item in GetPoints())
		{
			result.X += item.X;
			result.Y += item.Y;
		}
		// This is the plain average of the vertices, not the area centroid; with no points it
		// divides 0.0 by 0 and gives NaN.
		result.X /= System.Linq.Enumerable.Count(GetPoints());
		result.Y /= System.Linq.Enumerable.Count(GetPoints());
		return result;
	}

	public XElement ToXml()
	{
		XElement xElement = new XElement(ResourceDecoder.GetString(1125806570));
		foreach (Vector2D2 item in GetPoints())
		{
			XElement obj = new XElement(ResourceDecoder.GetString(1125822007));
			obj.SetAttributeValue(ResourceDecoder.GetString(1125820201), item.X);
			obj.SetAttributeValue(ResourceDecoder.GetString(1125819601), item.Y);
			xElement.Add(obj);
		}
		return xElement;
	}

	public static Polyline FromXml(XElement xml)
	{
		// Every child element is treated as a point; an element lacking either attribute makes
		// Attribute return null, and reading its Value then throws.
		return new Polyline(Enumerable.ToList(Enumerable.Select(xml.Elements(), (XElement pt) => new Vector2D2
		{
			X = double.Parse(pt.Attribute(ResourceDecoder.GetString(1125820201)).Value, NumberFormatInfo.InvariantInfo),
			Y = double.Parse(pt.Attribute(ResourceDecoder.GetString(1125819601)).Value, NumberFormatInfo.InvariantInfo)
		})));
	}
}
