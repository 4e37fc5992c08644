using System;
using System.Collections.Generic;

internal sealed class GeometryClipper
{
    public static bool IntersectThreePlanes(Plane3D first, Plane3D second, Plane3D third, out Vector3D point)
    {
        double epsilon = 1E-05;
        point = default(Vector3D);
        Vector3D cross = Vector3D.Cross(second.GetNormal(), third.GetNormal());
        // Planes are taken as n·p = d. This is Cramer's rule: p = (d1(n2×n3) + d2(n3×n1) +
        // d3(n1×n2)) / (n1·(n2×n3)). A determinant near zero means two planes are parallel or all
        // three share a line, so there is no single point.
        double determinant = Vector3D.Dot(first.GetNormal(), cross);
        if (Math.Abs(determinant) <= epsilon)
        {
            return false;
        }

        // The reciprocal is stored so the three terms below multiply instead of divide.
        determinant = 1.0 / determinant;
        point.X = first.offset * cross.X * determinant;
        point.Y = first.offset * cross.Y * determinant;
        point.Z = first.offset * cross.Z * determinant;
        Vector3D.Cross(third.GetNormal(), first.GetNormal(), ref cross);
        point.X += second.offset * cross.X * determinant;
        point.Y += second.offset * cross.Y * determinant;
        point.Z += second.offset * cross.Z * determinant;
        Vector3D.Cross(first.GetNormal(), second.GetNormal(), ref cross);
        point.X += third.offset * cross.X * determinant;
        point.Y += third.offset * cross.Y * determinant;
        point.Z += third.offset * cross.Z * determinant;
        return true;
    }

    public static bool IntersectLinePlane(Vector3D direction, Vector3D origin, Plane3D plane, out Vector3D point)
    {
        double denominator = Vector3D.Dot(direction, plane.GetNormal());
        if (Math.Abs(denominator) <= 1E-05)
        {
            point = default(Vector3D);
            return false;
        }

        // t solves n·(origin + t·direction) = d. The denominator is near zero when the line runs
        // parallel to the plane.
        double t = (plane.offset - origin.Dot(plane.GetNormal())) / denominator;
        point = origin + direction * t;
        return true;
    }

    /// <summary>
    /// Keeps the part of the polygon where n·p &lt; d and returns its vertices in order. An empty
    /// polygon gives an empty list. Each edge runs from vertex i to the next one, wrapping the last
    /// vertex back to the first.
    /// </summary>
    public static List<Vector3D> ClipPolygon(List<Vector3D> polygon, Plane3D plane)
    {
        List<Vector3D> result = new List<Vector3D>();
        for (int i = 0; i < polygon.Count; i++)
        {
            Vector3D start = polygon[i];
            Vector3D end = polygon[(i + 1) % polygon.Count];
            Vector3D direction = end - start;
            // With a unit direction, t in IntersectLinePlane is the distance from start along the
            // edge.
            direction.Normalize();
            Vector3D normal = plane.GetNormal();
            double startDistance = normal.Dot(start);
            normal = plane.GetNormal();
            double endDistance = normal.Dot(end);
            if (startDistance < plane.offset)
            {

                // If both ends are inside, only the end is added, because the start was added as
                // the previous edge's end.
                if (endDistance < plane.offset)
                {
                    result.Add(end);
                }
                else
                {
                    // The edge is leaving the kept side, so only the crossing point is added.
                    if (IntersectLinePlane(direction, start, plane, out Vector3D intersection))
                    {
                        result.Add(intersection);
                    }
                }
            }
            else
            {
                if (endDistance < plane.offset)
                {
                    // The edge is entering the kept side, so the crossing point goes in before the
                    // end vertex.
                    if (IntersectLinePlane(direction, start, plane, out Vector3D intersection))
                    {
                        result.Add(intersection);
                    }

                    result.Add(end);
                }
            }
        }

        return result;
    }
}
