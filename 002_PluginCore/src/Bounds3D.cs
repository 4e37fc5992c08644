using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using Calbedex.Shared.Util;

sealed class Bounds3D : System.ICloneable
{
    /// <summary>
    /// Represents three dimensional cartesian space axis aligned bounding box.
    /// Uses double precision floating point numbers for the point and vector types.
    /// </summary>
    /// <remarks>Currently the code permits a max extent less than min extent.</remarks>

    public Vector3D Min = new Vector3D(float.MaxValue, float.MaxValue, float.MaxValue);
    public Vector3D Max = new Vector3D(float.MinValue, float.MinValue, float.MinValue);

    /// <summary>
    /// The default box starts inverted, with Min at float.MaxValue and Max at float.MinValue, so
    /// IsValid is false and Volume is 0 until something is added. The first Expand then sets both
    /// Min and Max to that point.
    /// </summary>
    public Bounds3D() { }

    public Bounds3D(string str)
    {
        // Fields are read in the order minX minY minZ maxX maxY maxZ, the same order ToString
        // writes them. Fewer than six fields throws, and fields after the sixth are ignored. Each
        // separator must be a single space or comma: a comma followed by a space leaves an empty
        // field, which double.Parse rejects.
        var vals = str.Split(new char[] { ' ', ',' });
        // Parsing uses the same NumberFormats.InvariantCulture format as ToString, so the text reads back the
        // same whatever the machine culture is.
        Min.X = double.Parse(vals[0], NumberFormats.InvariantCulture);
        Min.Y = double.Parse(vals[1], NumberFormats.InvariantCulture);
        Min.Z = double.Parse(vals[2], NumberFormats.InvariantCulture);
        Max.X = double.Parse(vals[3], NumberFormats.InvariantCulture);
        Max.Y = double.Parse(vals[4], NumberFormats.InvariantCulture);
        Max.Z = double.Parse(vals[5], NumberFormats.InvariantCulture);
    }

    public Bounds3D(Vector3D min, Vector3D max)
    {
        Min = new Vector3D(min.X, min.Y, min.Z);
        Max = new Vector3D(max.X, max.Y, max.Z);
    }

    public Bounds3D(Bounds3D source)
    {
        Min = source.Min;
        Max = source.Max;
    }

    public Vector3D Center()
    {
        return ((Min + Max) * 0.5);
    }

    public Vector3D Size()
    {
        return new Vector3D(Max.X - Min.X, Max.Y - Min.Y, Max.Z - Min.Z);
    }

    /// <summary>
    /// Volume of the BBox, 0 if it is not valid
    /// </summary>
    public double Volume()
    {
        // Volume is the product of the extents, so a 2 x 3 x 4 box gives 24. An inverted box would
        // give a negative or misleading product, so it returns 0 instead.
        if (IsValid() == false)
        {
            return 0;
        }

        return Width * Height * Depth();
    }

    public double Width
    {
        get
        {
            return Max.X - Min.X;
        }
    }

    public double Height
    {
        get
        {
            return Max.Y - Min.Y;
        }
    }

    public double Depth()
    {
        return Max.Z - Min.Z;
    }

    /// <summary>
    /// Get the minimum dimension of the BBox
    /// </summary>
    public double MinDimension()
    {
        return Math.Min(Width, Math.Min(Height, Depth()));
    }

    /// <summary>
    /// Get the maximum dimension of the BBox
    /// </summary>
    public double MaxDimension()
    {
        return Math.Max(Width, Math.Max(Height, Depth()));
    }

    /// <summary>
    /// Determines if the extent is valid, which requires min extent &lt;= max extent on every axis
    /// </summary>
    public bool IsValid()
    {
        // A box with zero extent on an axis, such as a single point after one Expand, still counts
        // as valid.
        return Min.X <= Max.X &&
                Min.Y <= Max.Y &&
                Min.Z <= Max.Z;
    }

    /// <summary>
    /// String for writing.
    /// </summary>
    public override string ToString()
    {
        return Min.X.ToString(StringResolver.Decode(344112006), NumberFormats.InvariantCulture) + StringResolver.Decode(344106979) + Min.Y.ToString(StringResolver.Decode(344112006), NumberFormats.InvariantCulture) + StringResolver.Decode(344106979) + Min.Z.ToString(StringResolver.Decode(344112006), NumberFormats.InvariantCulture) + StringResolver.Decode(344106979) + Max.X.ToString(StringResolver.Decode(344112006), NumberFormats.InvariantCulture) + StringResolver.Decode(344106979) + Max.Y.ToString(StringResolver.Decode(344112006), NumberFormats.InvariantCulture) + StringResolver.Decode(344106979) + Max.Z.ToString(StringResolver.Decode(344112006), NumberFormats.InvariantCulture);
    }

    /// <summary>
    /// Expand the bounds of this box to contain a given vector.
    /// </summary>
    /// <param name="point">A new vector to contain.</param>
    public void Expand(Vector3D point)
    {
        // Each axis is widened on its own. Expanding a box from (0,0,0) to (1,1,1) by the point
        // (2,-1,0.5) gives a box from (0,-1,0) to (2,1,1).
        Min.X = Math.Min(Min.X, point.X);
        Max.X = Math.Max(Max.X, point.X);
        Min.Y = Math.Min(Min.Y, point.Y);
        Max.Y = Math.Max(Max.Y, point.Y);
        Min.Z = Math.Min(Min.Z, point.Z);
        Max.Z = Math.Max(Max.Z, point.Z);
    }

    /// <summary>
    /// Expand the bounds of this box to contain a given vector.
    /// </summary>
    /// <param name="point">A new vector to contain.</param>
    public void Expand(FloatVector3 point)
    {
        Min.X = Math.Min(Min.X, point.X);
        Max.X = Math.Max(Max.X, point.X);
        Min.Y = Math.Min(Min.Y, point.Y);
        Max.Y = Math.Max(Max.Y, point.Y);
        Min.Z = Math.Min(Min.Z, point.Z);
        Max.Z = Math.Max(Max.Z, point.Z);
    }

    /// <summary>
    /// Expand the bounds of this box to contain a collection of given vectors.
    /// </summary>
    /// <param name="points">A collection of new vectors to contain.</param>
    public void Expand(IEnumerable<Vector3D> points)
    {
        foreach (var pnt in points)
        {
            Expand(pnt);
        }
    }

    /// <summary>
    /// Expand the bounds of this box to contain a given box.
    /// </summary>
    /// <param name="boundingBox">A new boundingBox to incorporate.</param>
    public void Expand(Bounds3D boundingBox)
    {
        // Expand to contain if necessary
        Min.X = Math.Min(Min.X, boundingBox.Min.X);
        Min.Y = Math.Min(Min.Y, boundingBox.Min.Y);
        Min.Z = Math.Min(Min.Z, boundingBox.Min.Z);
        Max.X = Math.Max(Max.X, boundingBox.Max.X);
        Max.Y = Math.Max(Max.Y, boundingBox.Max.Y);
        Max.Z = Math.Max(Max.Z, boundingBox.Max.Z);
    }

    /// <summary>
    /// Returns a new boundingbox expanded by the specified value in all directions
    /// </summary>
    /// <param name="value">The value to expand with</param>
    public Bounds3D Inflate(double value)
    {
        // A negative value shrinks the box on every side. Shrinking past half the smallest extent
        // leaves Min greater than Max.
        return new Bounds3D(Min - new Vector3D(value, value, value), Max + new Vector3D(value, value, value));
    }

    /// <summary>
    /// Checks if this bbox and another overlap, touching boxes do not count
    /// </summary>
    /// <param name="other">The other bbox</param>
    public bool Overlaps(Bounds3D other)
    {
        // The comparisons are strict, so boxes that only share a face, edge or corner return false
        // here. Intersects returns true for them.
        return Min.X < other.Max.X
            && Max.X > other.Min.X
            && Min.Y < other.Max.Y
            && Max.Y > other.Min.Y
            && Min.Z < other.Max.Z
            && Max.Z > other.Min.Z;
    }

    /// <summary>
    /// Checks if two bounding boxes intersect
    /// </summary>
    /// <param name="other">The BBox to perform intersection with</param>
    public bool Intersects(Bounds3D other)
    {
        // The comparisons are inclusive, so touching boxes count as intersecting.
        return Min.X <= other.Max.X
            && Max.X >= other.Min.X
            && Min.Y <= other.Max.Y
            && Max.Y >= other.Min.Y
            && Min.Z <= other.Max.Z
            && Max.Z >= other.Min.Z;
    }

    /// <summary>
    /// Gets the intersection of two bboxes
    /// It is still up to the caller to check BBox is valid
    /// </summary>
    /// <param name="a">First BBox to perform intersection with</param>
    /// <param name="b">Second BBox</param>
    public static Bounds3D Union(Bounds3D a, Bounds3D b)
    {
        // The result takes the larger Min and the smaller Max on each axis. Boxes (0..2) and
        // (1..3) on X give 1..2. Disjoint inputs give Min greater than Max, which is why the
        // caller must check IsValid.
        return new Bounds3D(
         new Vector3D(Math.Max(a.Min.X, b.Min.X),
                      Math.Max(a.Min.Y, b.Min.Y),
                      Math.Max(a.Min.Z, b.Min.Z)),
         new Vector3D(Math.Min(a.Max.X, b.Max.X),
                      Math.Min(a.Max.Y, b.Max.Y),
                      Math.Min(a.Max.Z, b.Max.Z)));
    }

    /// <summary>
    /// Gets the 8 corners of the bbox; bit 0 of the index picks max z,
    /// bit 1 picks max y and bit 2 picks max x
    /// </summary>
    public Vector3D[] GetCorners()
    {
        // Index bits select the axes: bit 2 is X, bit 1 is Y and bit 0 is Z. Index 5 (binary 101)
        // is therefore (Max.X, Min.Y, Max.Z).
        Vector3D[] coords = new Vector3D[8];

        coords[0] = new Vector3D(Min.X, Min.Y, Min.Z);
        coords[1] = new Vector3D(Min.X, Min.Y, Max.Z);
        coords[2] = new Vector3D(Min.X, Max.Y, Min.Z);
        coords[3] = new Vector3D(Min.X, Max.Y, Max.Z);
        coords[4] = new Vector3D(Max.X, Min.Y, Min.Z);
        coords[5] = new Vector3D(Max.X, Min.Y, Max.Z);
        coords[6] = new Vector3D(Max.X, Max.Y, Min.Z);
        coords[7] = new Vector3D(Max.X, Max.Y, Max.Z);

        return coords;
    }

    /// <summary>
    /// Gets the radius of the bounding sphere around the bbox
    /// </summary>
    public double Radius()
    {
        // This is half the main diagonal. Extents of 2, 3 and 6 give a diagonal of 7 and a radius
        // of 3.5.
        return (Max - Min).Length() * 0.5;
    }

    /// <summary>
    /// Checks if a bbox is within this bbox
    /// </summary>
    /// <param name="box">The bbox to compare</param>
    public bool Contains(Bounds3D box)
    {
        return Min.X <= box.Min.X
          && Max.X >= box.Max.X
          && Min.Y <= box.Min.Y
          && Max.Y >= box.Max.Y
          && Min.Z <= box.Min.Z
          && Max.Z >= box.Max.Z;
    }

    /// <summary>
    /// Returns a squared distance between two bboxes
    /// </summary>
    /// <param name="bboxOther"> The BBox to query the distance from</param>
    public double SquaredDistance(Bounds3D bboxOther)
    {
        // Each term is the gap between the two boxes on one axis, or 0 where their ranges overlap.
        // X ranges 0..1 and 4..5 give a gap of 3, so the result is 0 only when the boxes
        // intersect.
        double distX = Math.Max(0, Math.Max(Min.X - bboxOther.Max.X, bboxOther.Min.X - Max.X));
        double distY = Math.Max(0, Math.Max(Min.Y - bboxOther.Max.Y, bboxOther.Min.Y - Max.Y));
        double distZ = Math.Max(0, Math.Max(Min.Z - bboxOther.Max.Z, bboxOther.Min.Z - Max.Z));

        return distX * distX + distY * distY + distZ * distZ;
    }

    /// <summary>
    /// Returns the distance between two bboxes
    /// </summary>
    /// <param name="bboxOther"> The bbox to query the distance from</param>
    public double Distance(Bounds3D bboxOther)
    {
        // Callers that only compare distances can use SquaredDistance and skip the square root.
        return Math.Sqrt(SquaredDistance(bboxOther));
    }

    /// <summary>
    /// Checks if point is contained within bbox
    /// </summary>
    /// <param name="point"> The point to check</param>
    public bool ContainsPoint(Vector3D point)
    {
        // The bounds are inclusive, so a point on a face counts as contained.
        return point.X >= Min.X
           && point.X <= Max.X
           && point.Y >= Min.Y
           && point.Y <= Max.Y
           && point.Z >= Min.Z
           && point.Z <= Max.Z;
    }

    /// <summary>
    /// Returns a duplicate of the bbox
    /// </summary>
    public Bounds3D Duplicate()
    {
        return new Bounds3D
        {
            Max = Max,
            Min = Min
        };
    }

    object System.ICloneable.Clone()
    {
        return Duplicate();
    }
}
