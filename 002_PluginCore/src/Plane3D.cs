using System;

/// <summary>
/// A plane kept as a normal and an offset, so a point p lies on it when normal·p equals offset.
/// </summary>
public sealed class Plane3D
{
    private Vector3D normalVector;
    /// <summary> The distance of the plane from the origin along its normal vector. </summary>
    public double offset;

    /// <summary>
    /// Constructor for explicitly specifying a normal vector and a scalar distance.
    /// </summary>
    /// <param name="normal">Vector normal to the plane.</param> 
    /// <param name="scalarDistanceFromOrigin">The perpendicular distance from the origin to the plane.</param>
    public Plane3D(Vector3D normal, double scalarDistanceFromOrigin)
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
    public Plane3D(Vector3D i, Vector3D j, Vector3D k)
    {
        // The cross product of two edge vectors gives the normal; its direction follows the order
        // of the three points.
        Vector3D normal = Vector3D.Cross(k - j, i - j);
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
    public Vector3D GetNormal()
    {
        return normalVector;
    }

    public void SetNormal(Vector3D normal)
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
    public double SignedDistance(Vector3D point)
    {
        return normalVector.Dot(point) - offset;
    }

    public double DistanceTo(Vector3D pt)
    {
        return System.Math.Abs(SignedDistance(pt));
    }

    public Vector3D Project(Vector3D fromPosition)
    {
        double projectedDistance = SignedDistance(fromPosition);
        return fromPosition - GetNormal() * projectedDistance;
    }

    private bool IsInFront(Vector3D pt)
    {
        return SignedDistance(pt) > 0;
    }
}
