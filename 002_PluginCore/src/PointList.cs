/*
 * Holds a list of 2D points, computes their arithmetic mean and writes them to or reads them from
 * an XML element with one child per point. Each child carries an X and a Y attribute.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

/// <summary>
/// Stores a list of points, computes their center and converts them to and from XML.
/// </summary>
internal sealed class PointList
{
	#region Fields
	/// <summary>
	/// Starts empty, so the parameterless constructor still gives a usable list.
	/// </summary>
	private List<Double2> basePointCoordinates = new List<Double2>();
	#endregion

	#region Constructor

	public PointList(List<Double2> list)
	{
		// Stores the caller's list reference, so later changes to either side are shared.
		SetBasePointCoordinates(list);
	}

	public PointList()
	{
	}


	public PointList(Double2 cooridnatepoints1, Double2 cooridnatepoints2) : this(new List<Double2>())
	{
		GetPoints().Add(cooridnatepoints1);
		GetPoints().Add(cooridnatepoints2);
	}

	#endregion

	#region Properties

	public List<Double2> GetPoints()
	{
		return basePointCoordinates;
	}

	#endregion
	private void SetBasePointCoordinates(List<Double2> list)
	{
		basePointCoordinates = list;
	}
	public Double2 GetCentroid()
	{
		Double2 coordinatePoints = new Double2(0.0, 0.0);
		foreach (Double2 Current in GetPoints())
		{
			coordinatePoints.X += Current.X;
			coordinatePoints.Y += Current.Y;
		}
		// An empty list gives 0/0, which is NaN for doubles rather than an exception. For example,
		// (0,0) and (2,4) give (1,2).
		coordinatePoints.X /= (double)GetPoints().Count<Double2>();
		coordinatePoints.Y /= (double)GetPoints().Count<Double2>();
		return coordinatePoints;
	}
	public XElement ToXElement()
	{
		XElement listElement = new XElement(StringResolver.Decode(344089688));
		foreach (Double2 current in GetPoints())
		{

			XElement pointElement = new XElement(StringResolver.Decode(344111649));
			// XElement writes doubles in invariant form, which matches the invariant parse in
			// FromXElement.
			pointElement.SetAttributeValue(StringResolver.Decode(344109379), current.X);
			pointElement.SetAttributeValue(StringResolver.Decode(344109387), current.Y);
			listElement.Add(pointElement);

		}
		return listElement;
	}
	public static PointList FromXElement(XElement xElement)
	{
		// Every child element is read whatever its name. A missing coordinate attribute throws
		// NullReferenceException.
		return new PointList(xElement.Elements().Select(element =>
		{
			Double2 cp = default(Double2);
			cp.X = double.Parse(element.Attribute(StringResolver.Decode(344109379)).Value, NumberFormatInfo.InvariantInfo);
			cp.Y = double.Parse(element.Attribute(StringResolver.Decode(344109387)).Value, NumberFormatInfo.InvariantInfo);
			return cp;
		}).ToList<Double2>());
	}
}
