using System;

/// <summary>
/// A plane kept as a normal and an offset, so a point p lies on it when normal·p equals offset.
/// </summary>
public sealed class Plane2
{
    private Vector32 normalVector;
    /// <summary> The distance of the plane from the origin along its normal vector. </summary>
    public double offset;

    /// <summary>
    /// Constructor for explicitly specifying a normal vector and a scalar distance.
    /// </summary>
    /// <param name="normal">Vector normal to the plane.</param> 
    /// <param name="scalarDistanceFromOrigin">The perpendicular distance from the origin to the plane.</param>
    public Plane2(Vector32 normal, double scalarDistanceFromOrigin)
    {
        SetNormal(normal);
        offset = scalarDistanceFromOrigin;
    }

    /// <summary>
    /// Constructor for specifiying three points in 3D space on the plane.
    /// </summary>
    /// <param name="i">first point on the plane</param>
    /// <param name="j">second point on the plane</param>
    /// <param name="k">third point on the plane</param>
    public Plane2(Vector32 i, Vector32 j, Vector32 k)
    {
        // The cross product of two edge vectors gives the normal; its direction follows the order
        // of the three points.
        Vector32 normal = Vector32.Cross(k - j, i - j);
        // Collinear or coincident points give a near-zero normal and no plane can be formed, so
        // construction fails rather than normalizing a zero vector.
        if (normal.LengthSquared() < 5e-323)
        {
            throw new System.Exception(StringResolver.Decode(344111787));
        }
            
        normal.Normalize();
        SetNormal(normal);

        // Position the plane by pushing the normal out to the origin, then back in to the point
        offset = 0;
        // With offset at zero, SignedDistance returns normal·j, which is exactly the offset that
        // puts j on the plane.
        offset = SignedDistance(j);
    }
    public Vector32 GetNormal()
    {
        return normalVector;
    }

    public void SetNormal(Vector32 normal)
    {
        normalVector = normal;
    }

    public void Flip()
    {
        // Negating both the normal and the offset keeps the same set of points on the plane and
        // swaps which side counts as front.
        normalVector = -normalVector;
        offset = -offset;
    }

    /// <summary>
    /// Positive on the side the normal points to; this is the true distance only when the normal
    /// has unit length.
    /// </summary>
    public double SignedDistance(Vector32 point)
    {
        return normalVector.Dot(point) - offset;
    }

    public double DistanceTo(Vector32 pt)
    {
        return System.Math.Abs(SignedDistance(pt));
    }

    public Vector32 Project(Vector32 fromPosition)
    {
        double projectedDistance = SignedDistance(fromPosition);
        return fromPosition - GetNormal() * projectedDistance;
    }

    private bool IsInFront(Vector32 pt)
    {
        return SignedDistance(pt) > 0;
    }
}
