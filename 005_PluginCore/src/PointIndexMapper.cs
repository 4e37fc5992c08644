/*
 * Tessellates contours into polygons of a given size through PointSet. It returns, for each
 * element, the running index of the input point behind it, or -1. Points are numbered in order
 * across all contours and shifted relative to the first point of the first non-empty contour
 * before being cast to float. The 2D overloads lift points to Z 0, and the addedPoints overloads
 * also report vertices created during tessellation. Conversion delegates are created on first use
 * and cached in static fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PointIndexMapper
{
	/// <summary>
	/// Tessellation callback that picks the first supplied value, or null when there are none.
	/// </summary>
	private static object SelectFirstValue(CallbackContext context, object[] values, float[] weights)
	{
		if (values.Length == 0)
		{
			return null;
		}
		return values[0];
	}

	/// <summary>
	/// Returns null on every call; the addedPoints overload later gives an index to each vertex
	/// whose Index is still null.
	/// </summary>
	private static object SelectNoValue(CallbackContext context, object[] values, float[] weights)
	{
		return null;
	}

	/// <summary>
	/// Lifts each 2D point to Z 0, then tessellates into polygons of size 3.
	/// </summary>
	public static int[] ComputeIndices(List<List<Double2>> contours, MappingOptions options)
	{
		Func<List<Double2>, List<Point3D>> converter;
		if ((converter = PointIndexMapper.PointConversions.PointListMapper) == null)
		{
			converter = (PointIndexMapper.PointConversions.PointListMapper = new Func<List<Double2>, List<Point3D>>(PointIndexMapper.PointConversions.Instance.ConvertPointLists));
		}
		return PointIndexMapper.ComputeIndices(Enumerable.ToList<List<Point3D>>(Enumerable.Select<List<Double2>, List<Point3D>>(contours, converter)), options);
	}

	public static int[] ComputeIndices(List<List<Point3D>> contours, MappingOptions options)
	{
		int[] array = PointIndexMapper.ComputeIndexMap(contours, 3, options);
		return array;
	}

	/// <summary>
	/// Lifts the points to Z 0 like the overload above; the added points are projected back by
	/// dropping Z.
	/// </summary>
	public static int[] ComputeIndexMap(List<List<Double2>> contours, int polygonSize, out List<Double2> addedPoints, MappingOptions options)
	{
		Func<List<Double2>, List<Point3D>> converter;
		if ((converter = PointIndexMapper.PointConversions.PointListMapperAlt) == null)
		{
			converter = (PointIndexMapper.PointConversions.PointListMapperAlt = new Func<List<Double2>, List<Point3D>>(PointIndexMapper.PointConversions.Instance.ConvertPointListsAlt));
		}
		List<Point3D> list;
		int[] result = PointIndexMapper.ComputeIndexMap(Enumerable.ToList<List<Point3D>>(Enumerable.Select<List<Double2>, List<Point3D>>(contours, converter)), polygonSize, out list, options);
		Func<Point3D, Double2> backConverter;
		if ((backConverter = PointIndexMapper.PointConversions.BackMapper) == null)
		{
			backConverter = (PointIndexMapper.PointConversions.BackMapper = new Func<Point3D, Double2>(PointIndexMapper.PointConversions.Instance.ConvertToPoint2D));
		}
		addedPoints = Enumerable.ToList<Double2>(Enumerable.Select<Point3D, Double2>(list, backConverter));
		return result;
	}

	public static int[] ComputeIndexMap(List<List<Point3D>> contours, int polygonSize, out List<Point3D> addedPoints, MappingOptions options)
	{
		// The counter sums the contour lengths so new indices start after all input points.
		// Example: contours of 4 and 3 points use indices 0 to 6, so the first added vertex gets 7
		// and the next 8.
		PointIndexMapper.OffsetCounter counter = new PointIndexMapper.OffsetCounter();
		Point3D origin;
		PointSet pointSet = PointIndexMapper.BuildPointSet(contours, out origin);
		pointSet.Tessellate(options, MappingMode.Polygons, polygonSize, new ScriptInvoker(PointIndexMapper.SelectNoValue), default(CallbackContext));
		counter.Offset = 0;
		contours.ForEach(new Action<List<Point3D>>(counter.AddCount));
		addedPoints = new List<Point3D>();
		int num = 0;
		for (int i = 0; i < pointSet.GetVertices().Length; i++)
		{
			if (pointSet.GetVertices()[i].Index == null)
			{
				pointSet.GetVertices()[i].Index = counter.Offset + num++;
				// Positions are stored as floats relative to the origin, so the origin is added
				// back to restore the original coordinates.
				addedPoints.Add(new Point3D((double)pointSet.GetVertices()[i].Position.X, (double)pointSet.GetVertices()[i].Position.Y, (double)pointSet.GetVertices()[i].Position.Z) + origin);
			}
		}
		return PointIndexMapper.ExtractIndices(pointSet);
	}

	public static int[] ComputeIndexMap(List<List<Point3D>> contours, int polygonSize, MappingOptions options)
	{
		// Uses SelectFirstValue as the callback and does not report new vertices.
		PointSet pointSet = PointIndexMapper.BuildPointSet(contours);
		pointSet.Tessellate(options, MappingMode.Polygons, polygonSize, new ScriptInvoker(PointIndexMapper.SelectFirstValue), default(CallbackContext));
		return PointIndexMapper.ExtractIndices(pointSet);
	}

	private static PointSet BuildPointSet(List<List<Point3D>> contours, out Point3D origin)
	{
		PointSet pointSet = new PointSet();
		int num = 0;
		bool flag = false;
		origin = Point3D.Zero();
		foreach (List<Point3D> contour in contours)
		{
			PointEntry[] entries = new PointEntry[contour.Count];
			// Empty contours are passed over when picking the origin but are still added to the
			// point set.
			if (!flag && entries.Length != 0)
			{
				flag = true;
				origin = contour[0];
			}
			for (int i = 0; i < entries.Length; i++)
			{
				entries[i].Position.X = (float)(contour[i].X - origin.X);
				entries[i].Position.Y = (float)(contour[i].Y - origin.Y);
				entries[i].Position.Z = (float)(contour[i].Z - origin.Z);
				entries[i].Index = num++;
			}
			pointSet.AddContour(entries, MappingFlags.Original);
		}
		return pointSet;
	}

	private static PointSet BuildPointSet(List<List<Point3D>> contours)
	{
		Point3D origin;
		return PointIndexMapper.BuildPointSet(contours, out origin);
	}

	private static int[] ExtractIndices(PointSet pointSet)
	{
		// A point set with no elements yields an empty array.
		if (pointSet.GetElementCount() == 0)
		{
			return new int[0];
		}
		int[] array = new int[pointSet.GetElements().Length];
		for (int i = 0; i < pointSet.GetElements().Length; i++)
		{
			int num = pointSet.GetElements()[i];
			// A -1 element stays -1; any other element is a vertex position mapped to that
			// vertex's Index.
			array[i] = ((num == -1) ? -1 : ((int)pointSet.GetVertices()[num].Index));
		}
		return array;
	}

	[Serializable]
	private sealed class PointConversions
	{
		public static readonly PointIndexMapper.PointConversions Instance = new PointIndexMapper.PointConversions();

		public static Func<Double2, Point3D> PointMapper;

		public static Func<List<Double2>, List<Point3D>> PointListMapper;

		public static Func<Double2, Point3D> PointMapperAlt;

		public static Func<List<Double2>, List<Point3D>> PointListMapperAlt;

		public static Func<Point3D, Double2> BackMapper;

		internal List<Point3D> ConvertPointLists(List<Double2> points)
		{
			Func<Double2, Point3D> converter;
			if ((converter = PointIndexMapper.PointConversions.PointMapper) == null)
			{
				converter = (PointIndexMapper.PointConversions.PointMapper = new Func<Double2, Point3D>(PointIndexMapper.PointConversions.Instance.ConvertPoint));
			}
			return Enumerable.ToList<Point3D>(Enumerable.Select<Double2, Point3D>(points, converter));
		}

		internal Point3D ConvertPoint(Double2 point)
		{
			// ConvertPoint and ConvertPointAlt both place the point on the Z 0 plane.
			return new Point3D(point.X, point.Y, 0.0);
		}

		internal List<Point3D> ConvertPointListsAlt(List<Double2> points)
		{
			Func<Double2, Point3D> converter;
			if ((converter = PointIndexMapper.PointConversions.PointMapperAlt) == null)
			{
				converter = (PointIndexMapper.PointConversions.PointMapperAlt = new Func<Double2, Point3D>(PointIndexMapper.PointConversions.Instance.ConvertPointAlt));
			}
			return Enumerable.ToList<Point3D>(Enumerable.Select<Double2, Point3D>(points, converter));
		}

		internal Point3D ConvertPointAlt(Double2 point)
		{
			return new Point3D(point.X, point.Y, 0.0);
		}

		internal Double2 ConvertToPoint2D(Point3D point)
		{
			return new Double2(point.X, point.Y);
		}
	}

	private sealed class OffsetCounter
	{
		public int Offset;

		internal void AddCount(List<Point3D> points)
		{
			this.Offset += points.Count;
		}
	}
}
