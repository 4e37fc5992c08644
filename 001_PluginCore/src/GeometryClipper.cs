using System;
using System.Collections.Generic;

internal sealed class GeometryClipper
{
    public static bool IntersectThreePlanes(Plane first, Plane second, Plane third, out Vector3 point)
    {
        double epsilon = 1E-05;
        point = default(Vector3);
        Vector3 cross = Vector3.Cross(second.GetNormal(), third.GetNormal());
        // Planes are taken as n·p = d. This is Cramer's rule: p = (d1(n2×n3) + d2(n3×n1) +
        // d3(n1×n2)) / (n1·(n2×n3)). A determinant near zero means two planes are parallel or all
        // three share a line, so there is no single point.
        double determinant = Vector3.Dot(first.GetNormal(), cross);
        if (Math.Abs(determinant) <= epsilon)
        {
            return false;
        }

        // The reciprocal is stored so the three terms below multiply instead of divide.
        determinant = 1.0 / determinant;
        point.X = first.Distance * cross.X * determinant;
        point.Y = first.Distance * cross.Y * determinant;
        point.Z = first.Distance * cross.Z * determinant;
        Vector3.Cross(third.GetNormal(), first.GetNormal(), ref cross);
        point.X += second.Distance * cross.X * determinant;
        point.Y += second.Distance * cross.Y * determinant;
        point.Z += second.Distance * cross.Z * determinant;
        Vector3.Cross(first.GetNormal(), second.GetNormal(), ref cross);
        point.X += third.Distance * cross.X * determinant;
        point.Y += third.Distance * cross.Y * determinant;
        point.Z += third.Distance * cross.Z * determinant;
        return true;
    }

    public static bool IntersectLinePlane(Vector3 direction, Vector3 origin, Plane plane, out Vector3 point)
    {
        double denominator = Vector3.Dot(direction, plane.GetNormal());
        if (Math.Abs(denominator) <= 1E-05)
        {
            point = default(Vector3);
            return false;
        }

        // t solves n·(origin + t·direction) = d. The denominator is near zero when the line runs
        // parallel to the plane.
        double t = (plane.Distance - origin.Dot(plane.GetNormal())) / denominator;
        point = origin + direction * t;
        return true;
    }

    /// <summary>
    /// Keeps the part of the polygon where n·p &lt; d and returns its vertices in order. An empty
    /// polygon gives an empty list. Each edge runs from vertex i to the next one, wrapping the last
    /// vertex back to the first.
    /// </summary>
    public static List<Vector3> ClipPolygon(List<Vector3> polygon, Plane plane)
    {
        List<Vector3> result = new List<Vector3>();
        for (int i = 0; i < polygon.Count; i++)
        {
            Vector3 start = polygon[i];
            Vector3 end = polygon[(i + 1) % polygon.Count];
            Vector3 direction = end - start;
            // With a unit direction, t in IntersectLinePlane is the distance from start along the
            // edge.
            direction.Normalize();
            Vector3 normal = plane.GetNormal();
            double startDistance = normal.Dot(start);
            normal = plane.GetNormal();
            double endDistance = normal.Dot(end);
            if (startDistance < plane.Distance)
            {

                // If both ends are inside, only the end is added, because the start was added as
                // the previous edge's end.
                if (endDistance < plane.Distance)
                {
                    result.Add(end);
                }
                else
                {
                    // The edge is leaving the kept side, so only the crossing point is added.
                    if (IntersectLinePlane(direction, start, plane, out Vector3 intersection))
                    {
                        result.Add(intersection);
                    }
                }
            }
            else
            {
                if (endDistance < plane.Distance)
                {
                    // The edge is entering the kept side, so the crossing point goes in before the
                    // end vertex.
                    if (IntersectLinePlane(direction, start, plane, out Vector3 intersection))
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
