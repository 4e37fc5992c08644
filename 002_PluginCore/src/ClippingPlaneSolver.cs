/*
 * Computes the eight corners of a box bounded by six clipping planes, each given as a direction
 * and a location. TryBuildCorners groups the planes into three pairs of parallel planes. It then
 * picks one plane from each pair, eight ways in all, and converts each pick to normal/offset form
 * with CreatePlane. Each triple must be mutually perpendicular, checked through AreOrthogonal and
 * GetAngleBetween, before TrySolveIntersection solves it. Pairing and perpendicularity failures
 * are logged and return false, while a degenerate triple throws from IntersectThreePlanes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using PluginCore.RPC;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class ClippingPlaneSolver
{
    public static Plane3D CreatePlane(Vector3D direction, Vector3D location)
    {
        // The normal is unit length, so the offset is the plane's signed distance from the origin.
        // Example: direction (0,0,2) and location (0,0,5) give normal (0,0,1) and offset -5, so
        // n·x + offset = 0 holds at z = 5.
        var normal = Vector3D.Normalized(direction);
        var offset = -Vector3D.Dot(normal, location);
        var plane = new Plane3D(normal, offset);
        return plane;
    }

    private static Vector3D IntersectThreePlanes(System.Collections.Generic.List<Plane3D> planes)
    {
        if (planes.Count != 3)
            throw new Exception($"panels number should be 3，actual {planes.Count}");

        Vector3D point;
        // This fails when the three normals are nearly coplanar, so the planes meet in no single
        // point.
        if (!TrySolveIntersection(planes[0], planes[1], planes[2], out point))
            throw new Exception("ERROR|MULTI_EUB_CONCURRENT");

        return point;
    }

    /// <summary>
    /// Calculate intersection of three planes
    /// </summary>
    public static bool TryBuildCorners(System.Collections.Generic.List<BoxCommentLocationModelClippingPlane> planes, out System.Collections.Generic.List<Vector3D> corners)
    {
        // The list is created before any check, so a false return can still leave corners from
        // triples solved earlier.
        corners = new List<Vector3D>();
        if (planes.Count != 6)
            return false;

        var panelIndexPairs = new List<(int, int)>();

        for (int i = 0; i < planes.Count; i++)
        {
            var current = planes[i];
            // AreParallel uses the absolute cosine, so a plane facing the opposite way also counts
            // as the partner. When several planes qualify, the last one wins.
            var panelWithSameDirection1 = planes.Where(x => x != current).LastOrDefault(x =>
            AreParallel(x.Direction, current.Direction, 0.001));

            if (panelWithSameDirection1 == null)
            {
                ErrorLogger.GetInstance().Log($"facade3 {current.Location},{current.Direction} panel with same direction was not found", null, false, false);
                return false;
            }

            // This stops a pair from being added twice. Example: with planes 0 and 1 parallel, i =
            // 0 adds (0,1); at i = 1 the partner index 0 already matches an Item1, so nothing is
            // added.
            if (!panelIndexPairs.Any(x => x.Item1 == i || x.Item1 == planes.IndexOf(panelWithSameDirection1)))
                panelIndexPairs.Add((i, planes.IndexOf(panelWithSameDirection1)));
        }

        // A well-formed box yields exactly three pairs, one per axis.
        if (panelIndexPairs.Count != 3)
        {
            ErrorLogger.GetInstance().Log($"facade3 select panel error {panelIndexPairs.Count}", null, false, false);
            return false;
        }

        // Each row takes Item1 or Item2 from each of the three pairs, giving 2×2×2 = 8 corners.
        // Because there are exactly three pairs, index Count-2 is the middle pair.
        foreach (var indices in new List<List<int>>
        {
            new List<int> { panelIndexPairs.First().Item1, panelIndexPairs[panelIndexPairs.Count - 2].Item1, panelIndexPairs.Last().Item1 },
            new List<int> { panelIndexPairs.First().Item1, panelIndexPairs[panelIndexPairs.Count - 2].Item1, panelIndexPairs.Last().Item2 },
            new List<int> { panelIndexPairs.First().Item1, panelIndexPairs[panelIndexPairs.Count - 2].Item2, panelIndexPairs.Last().Item1},
            new List<int> { panelIndexPairs.First().Item1, panelIndexPairs[panelIndexPairs.Count - 2].Item2, panelIndexPairs.Last().Item2},
            new List<int> { panelIndexPairs.First().Item2, panelIndexPairs[panelIndexPairs.Count - 2].Item1, panelIndexPairs.Last().Item1},
            new List<int> { panelIndexPairs.First().Item2, panelIndexPairs[panelIndexPairs.Count - 2].Item1, panelIndexPairs.Last().Item2},
            new List<int> { panelIndexPairs.First().Item2, panelIndexPairs[panelIndexPairs.Count - 2].Item2, panelIndexPairs.Last().Item1},
            new List<int> { panelIndexPairs.First().Item2, panelIndexPairs[panelIndexPairs.Count - 2].Item2, panelIndexPairs.Last().Item2}
        })
        {
            var cornerPlanes = new List<Plane3D>();
            foreach (var planeIndex in indices)
            {
                var plane = CreatePlane(planes[planeIndex].Direction, planes[planeIndex].Location);
                cornerPlanes.Add(plane);
            }

            for (var index = 0; index < cornerPlanes.Count; index++)
            {
                var panelOfDoubleLine = new List<Plane3D>(cornerPlanes);
                panelOfDoubleLine.Remove(cornerPlanes[index]);
                foreach (var other in panelOfDoubleLine)
                {
                    // Every plane is compared with both others, so each pair is checked twice. One
                    // non-perpendicular pair rejects the whole box.
                    if (!AreOrthogonal(cornerPlanes[index].GetNormal(), other.GetNormal(), 0.001))
                    {
                        ErrorLogger.GetInstance().Log("ERROR|RING_PANELS_NOT_PERPENDICULAR", null, false, false);
                        return false;
                    }
                }
            }
            var matchResult = IntersectThreePlanes(cornerPlanes);
            corners.Add(matchResult);
        }

        return true;
    }

    /// <summary>
    /// Returns the solution of three planes
    /// </summary>
    private static bool TrySolveIntersection(Plane3D first, Plane3D second, Plane3D third, out Vector3D point)
    {
        // The scalar triple product n1·(n2×n3) is the determinant of the matrix of normals.
        var determinant = Vector3D.Dot(Vector3D.Cross(first.GetNormal(), second.GetNormal()), third.GetNormal());
        if (Math.Abs(determinant) < 0.0001f)
        {
            point = Vector3D.Zero();
            return false;
        }
        else
        {
            // This applies x = (-d1(n2×n3) - d2(n3×n1) - d3(n1×n2)) / det. Example: normals along
            // x, y and z with offsets -1, -2, -3 give det = 1 and the point (1,2,3).
            point = LengthConversion.ScaleVector((-first.offset * Vector3D.Cross(second.GetNormal(), third.GetNormal()) - second.offset * Vector3D.Cross(third.GetNormal(), first.GetNormal()) - third.offset * Vector3D.Cross(first.GetNormal(), second.GetNormal())), 1.0 / determinant);
            return true;
        }
    }

    public static double GetAngleBetween(Vector3D first, Vector3D second, double tolerance)
    {
        first.Normalize();
        second.Normalize();

        // For unit vectors the chord |a-b| equals 2·sin(θ/2). Example: perpendicular vectors have
        // a chord of √2, and 2·asin(√2/2) = π/2. Obtuse cases measure against the reversed second
        // vector and subtract the result from π.
        if (!(Vector3D.Dot(first, second) >= 0))
        {
            var pi = Math.PI;
            var angle = 2 * Math.Asin((-first - second).Length() / 2);
            return pi - angle;
        }

        return 2 * Math.Asin((first - second).Length() / 2);
    }

    public static AngleMath ApplyRotation(Vector3D axis, AngleMath rotation)
    {
        var turn = AngleMath.RotationOntoZ(-axis);
        // The rotation is conjugated by the turn that maps -axis onto Z.
        return turn * rotation * AngleMath.InvertRigid(turn);
    }

    public static bool AreOrthogonal(Vector3D first, Vector3D second, double tolerance)
    {
        // The tolerance is in radians around π/2.
        return Math.Abs(GetAngleBetween(first, second, 0.001) - Math.PI / 2) < tolerance;
    }

    public static bool AreParallel(Vector3D first, Vector3D second, double tolerance)
    {
        // A zero-length vector makes the ratio NaN, so the comparison is false.
        return (Math.Abs(Vector3D.Dot(first, second) / (first.Length() * second.Length()))) > (1 - tolerance);
    }
}
