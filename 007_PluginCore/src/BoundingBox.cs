/*
 * Axis-aligned 3D box held as two mutable corner points. It accumulates the extents of points and
 * other boxes, and answers containment, overlap and distance queries. A new box starts inverted,
 * so the Expand overloads grow it from the first point they see. IsNormalized separates an empty
 * or inverted box from a real one, and Volume returns 0 for such a box. Queries compare corners
 * axis by axis. Inflate, Intersection and Duplicate build a new instance rather than changing this
 * one.
 */
using System;
using System.Collections.Generic;

internal sealed class BoundingBox : ICloneable
{
	/// <summary>
	/// Starts at float.MaxValue, and MaxCorner at float.MinValue, so the first Expand replaces both
	/// corners: expanding a fresh box by (1,2,3) makes both corners (1,2,3).
	/// </summary>
	public Vector3D MinCorner = new Vector3D(float.MaxValue, float.MaxValue, float.MaxValue);

	public Vector3D MaxCorner = new Vector3D(float.MinValue, float.MinValue, float.MinValue);

	public BoundingBox()
	{
	}

	public BoundingBox(string str)
	{
		// Reads the first six tokens as min X, Y, Z and then max X, Y, Z, and ignores any extra
		// tokens; separators must not be doubled, since "1, 2" yields an empty token that
		// double.Parse rejects.
		string[] array = str.Split(' ', ',');
		MinCorner.X = double.Parse(array[0], Cultures.gdz);
		MinCorner.Y = double.Parse(array[1], Cultures.gdz);
		MinCorner.Z = double.Parse(array[2], Cultures.gdz);
		MaxCorner.X = double.Parse(array[3], Cultures.gdz);
		MaxCorner.Y = double.Parse(array[4], Cultures.gdz);
		MaxCorner.Z = double.Parse(array[5], Cultures.gdz);
	}

	public BoundingBox(Vector3D p0, Vector3D p1)
	{
		// Stores p0 as the minimum and p1 as the maximum without sorting them, so swapped corners
		// give a box for which IsNormalized is false.
		MinCorner = new Vector3D(p0.X, p0.Y, p0.Z);
		MaxCorner = new Vector3D(p1.X, p1.Y, p1.Z);
	}

	public BoundingBox(BoundingBox bb)
	{
		MinCorner = bb.MinCorner;
		MaxCorner = bb.MaxCorner;
	}

	public Vector3D Center()
	{
		return (MinCorner + MaxCorner) * 0.5;
	}

	public Vector3D Size()
	{
		return new Vector3D(MaxCorner.X - MinCorner.X, MaxCorner.Y - MinCorner.Y, MaxCorner.Z - MinCorner.Z);
	}

	public double Volume()
	{
		// An inverted box, such as a fresh one never expanded, would otherwise give a meaningless
		// product of negative extents, so it counts as empty.
		if (!IsNormalized())
		{
			return 0.0;
		}
		return Width * Height * Depth();
	}

	public double Width => MaxCorner.X - MinCorner.X;

	public double Height => MaxCorner.Y - MinCorner.Y;

	public double Depth()
	{
		return MaxCorner.Z - MinCorner.Z;
	}

	public double MinDimension()
	{
		// Unlike Volume, this is not guarded: on an inverted box it returns a negative extent.
		return Math.Min(Width, Math.Min(Height, Depth()));
	}

	public double MaxDimension()
	{
		return Math.Max(Width, Math.Max(Height, Depth()));
	}

	public bool IsNormalized()
	{
		// Zero extent on an axis, as in a box built from a single point, still counts as
		// normalized.
		if (MinCorner.X <= MaxCorner.X && MinCorner.Y <= MaxCorner.Y)
		{
			return MinCorner.Z <= MaxCorner.Z;
		}
		return false;
	}

	public override string ToString()
	{
		// Eleven slots hold the six coordinates, min X, Y, Z then max X, Y, Z, each formatted with
		// the same format string and culture, with the same separator string between neighbours.
		string[] obj = new string[11]
		{
			MinCorner.X.ToString(ResourceDecoder.GetString(1125822100), Cultures.gdz),
			ResourceDecoder.GetString(1125823049),
			MinCorner.Y.ToString(ResourceDecoder.GetString(1125822100), Cultures.gdz),
			ResourceDecoder.GetString(1125823049),
			MinCorner.Z.ToString(ResourceDecoder.GetString(1125822100), Cultures.gdz),
			ResourceDecoder.GetString(1125823049),
			null,
			null,
			null,
			null,
			null
		};
		obj[6] = MaxCorner.X.ToString(ResourceDecoder.GetString(1125822100), Cultures.gdz);
		obj[7] = ResourceDecoder.GetString(1125823049);
		obj[8] = MaxCorner.Y.ToString(ResourceDecoder.GetString(1125822100), Cultures.gdz);
		obj[9] = ResourceDecoder.GetString(1125823049);
		obj[10] = MaxCorner.Z.ToString(ResourceDecoder.GetString(1125822100), Cultures.gdz);
		return string.Concat(obj);
	}

	public void Expand(Vector3D p)
	{
		// Each axis is widened on its own; a point already inside leaves the box unchanged.
		MinCorner.X = Math.Min(MinCorner.X, p.X);
		MaxCorner.X = Math.Max(MaxCorner.X, p.X);
		MinCorner.Y = Math.Min(MinCorner.Y, p.Y);
		MaxCorner.Y = Math.Max(MaxCorner.Y, p.Y);
		MinCorner.Z = Math.Min(MinCorner.Z, p.Z);
		MaxCorner.Z = Math.Max(MaxCorner.Z, p.Z);
	}

	public void Expand(FloatVector3 rp)
	{
		MinCorner.X = Math.Min(MinCorner.X, rp.X);
		MaxCorner.X = Math.Max(MaxCorner.X, rp.X);
		MinCorner.Y = Math.Min(MinCorner.Y, rp.Y);
		MaxCorner.Y = Math.Max(MaxCorner.Y, rp.Y);
		MinCorner.Z = Math.Min(MinCorner.Z, rp.Z);
		MaxCorner.Z = Math.Max(MaxCorner.Z, rp.Z);
	}

	public void Expand(IEnumerable<Vector3D> ps)
	{
		// An empty sequence leaves the box as it is, so a fresh box stays inverted.
		foreach (Vector3D p in ps)
		{
			Expand(p);
		}
	}

	public void Expand(BoundingBox box)
	{
		// Forms the union with another box; merging in an untouched default box changes nothing,
		// because its corners lose every Min and Max comparison.
		MinCorner.X = Math.Min(MinCorner.X, box.MinCorner.X);
		MinCorner.Y = Math.Min(MinCorner.Y, box.MinCorner.Y);
		MinCorner.Z = Math.Min(MinCorner.Z, box.MinCorner.Z);
		MaxCorner.X = Math.Max(MaxCorner.X, box.MaxCorner.X);
		MaxCorner.Y = Math.Max(MaxCorner.Y, box.MaxCorner.Y);
		MaxCorner.Z = Math.Max(MaxCorner.Z, box.MaxCorner.Z);
	}

	public BoundingBox Inflate(double d)
	{
		// Moves each side out by d, so each extent grows by 2d. For example, min (0,0,0) and max
		// (1,1,1) with d = 0.5 give (-0.5,-0.5,-0.5) to (1.5,1.5,1.5). A negative d shrinks the
		// box and can invert it.
		return new BoundingBox(MinCorner - new Vector3D(d, d, d), MaxCorner + new Vector3D(d, d, d));
	}

	public bool Overlaps(BoundingBox b)
	{
		// Comparisons are strict: boxes that only touch, such as x ranges [0,1] and [1,2], do not
		// overlap here, but they do for Intersects.
		if (MinCorner.X < b.MaxCorner.X && MaxCorner.X > b.MinCorner.X && MinCorner.Y < b.MaxCorner.Y && MaxCorner.Y > b.MinCorner.Y && MinCorner.Z < b.MaxCorner.Z)
		{
			return MaxCorner.Z > b.MinCorner.Z;
		}
		return false;
	}

	public bool Intersects(BoundingBox b)
	{
		// Comparisons are inclusive, so a shared face, edge or corner counts as intersecting.
		if (MinCorner.X <= b.MaxCorner.X && b.MinCorner.X <= MaxCorner.X && MinCorner.Y <= b.MaxCorner.Y && b.MinCorner.Y <= MaxCorner.Y && MinCorner.Z <= b.MaxCorner.Z)
		{
			return b.MinCorner.Z <= MaxCorner.Z;
		}
		return false;
	}

	public static BoundingBox Intersection(BoundingBox box1, BoundingBox box2)
	{
		// Takes the max of the minima and the min of the maxima on each axis. For disjoint boxes
		// the result is inverted: x ranges [0,1] and [3,4] give min 3 and max 1, so callers should
		// check IsNormalized.
		return new BoundingBox(new Vector3D(Math.Max(box1.MinCorner.X, box2.MinCorner.X), Math.Max(box1.MinCorner.Y, box2.MinCorner.Y), Math.Max(box1.MinCorner.Z, box2.MinCorner.Z)), new Vector3D(Math.Min(box1.MaxCorner.X, box2.MaxCorner.X), Math.Min(box1.MaxCorner.Y, box2.MaxCorner.Y), Math.Min(box1.MaxCorner.Z, box2.MaxCorner.Z)));
	}

	public Vector3D[] GetCorners()
	{
		// Index bits pick the corner, with 4 choosing max X, 2 max Y and 1 max Z; index 0 is
		// therefore MinCorner and index 7 is MaxCorner.
		Vector3D[] array = new Vector3D[8];
		array[0] = new Vector3D(MinCorner.X, MinCorner.Y, MinCorner.Z);
		array[1] = new Vector3D(MinCorner.X, MinCorner.Y, MaxCorner.Z);
		array[2] = new Vector3D(MinCorner.X, MaxCorner.Y, MinCorner.Z);
		array[3] = new Vector3D(MinCorner.X, MaxCorner.Y, MaxCorner.Z);
		array[4] = new Vector3D(MaxCorner.X, MinCorner.Y, MinCorner.Z);
		array[5] = new Vector3D(MaxCorner.X, MinCorner.Y, MaxCorner.Z);
		array[6] = new Vector3D(MaxCorner.X, MaxCorner.Y, MinCorner.Z);
		array[7] = new Vector3D(MaxCorner.X, MaxCorner.Y, MaxCorner.Z);
		return array;
	}

	public double HalfDiagonal()
	{
		// Half the corner-to-corner length, which is the radius of the sphere around Center that
		// touches all eight corners.
		return (MaxCorner - MinCorner).Length() * 0.5;
	}

	public bool Contains(BoundingBox aabb)
	{
		if (MinCorner.X <= aabb.MinCorner.X && MaxCorner.X >= aabb.MaxCorner.X && MinCorner.Y <= aabb.MinCorner.Y && MaxCorner.Y >= aabb.MaxCorner.Y && MinCorner.Z <= aabb.MinCorner.Z)
		{
			return MaxCorner.Z >= aabb.MaxCorner.Z;
		}
		return false;
	}

	public double SquaredDistance(BoundingBox aabb)
	{
		// Per-axis gap between the boxes, clamped to 0 where their ranges overlap. For x ranges
		// [0,1] and [3,4] the gap is max(0-4, 3-1) = 2, so with overlapping Y and Z the result is
		// 4.
		double num = Math.Max(0.0, Math.Max(MinCorner.X - aabb.MaxCorner.X, aabb.MinCorner.X - MaxCorner.X));
		double num2 = Math.Max(0.0, Math.Max(MinCorner.Y - aabb.MaxCorner.Y, aabb.MinCorner.Y - MaxCorner.Y));
		double num3 = Math.Max(0.0, Math.Max(MinCorner.Z - aabb.MaxCorner.Z, aabb.MinCorner.Z - MaxCorner.Z));
		return num * num + num2 * num2 + num3 * num3;
	}

	public double Distance(BoundingBox aabb)
	{
		// Returns 0 for intersecting boxes, including boxes that only touch.
		return Math.Sqrt(SquaredDistance(aabb));
	}

	public bool Contains(Vector3D p)
	{
		// Boundaries are inclusive, so a point on a face counts as inside.
		if (p.X >= MinCorner.X && p.X <= MaxCorner.X && p.Y >= MinCorner.Y && p.Y <= MaxCorner.Y && p.Z >= MinCorner.Z)
		{
			return p.Z <= MaxCorner.Z;
		}
		return false;
	}

	public BoundingBox Duplicate()
	{
		return new BoundingBox
		{
			MaxCorner = MaxCorner,
			MinCorner = MinCorner
		};
	}

	object ICloneable.Clone()
	{
		return Duplicate();
	}
}
