/*
 * Works on a flat list of 2D points. BuildOutline and JoinSegments read it as segments formed by
 * consecutive pairs (0–1, 2–3, …), while the hull routines treat it as a plain point set.
 * BuildOutline wraps the points with a gift-wrap hull and keeps the hull edges that match an input
 * segment. Every other hull edge it replaces with a path traced along the input segments.
 * JoinSegments separately chains segments whose ends meet within a tolerance into polylines. No
 * method keeps state between calls, and the input lists are only read.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Make edges into largest simple polygons
/// </summary>
internal static class GeometryAlgorithms
{
    // Compute contour defined by the given multi_edges.
    public static List<Double2> ComputeConvexHull(List<Double2> multi_edges, double g_arg_tolerance)
    {
        // Find the lowest point.
        int min_p = 0;
        // Ties on Y keep the earliest index.
        for (int i = 1; i < multi_edges.Count; i++)
            if (multi_edges[i].Y < multi_edges[min_p].Y)
                min_p = i;

        // Call gift wrap.
        return ComputeConvexHull(multi_edges, min_p, g_arg_tolerance);
    }

    // Compute convex hull of the multi_edges.
    // Reference: http://en.wikipedia.org/wiki/Gift_wrapping_algorithm
    static List<Double2> ComputeConvexHull(List<Double2> multi_edges, int start_point,
                                             double g_arg_tolerance)
    {
        // Result.
        Double2 min_p = multi_edges[start_point];
        // From the lowest point, every other point lies at an angle between 0 and π from +X.
        // Picking the largest cosine therefore walks the hull counterclockwise (Y up).
        Double2 dir = new Double2(1.0, 0.0);

        List<Double2> result = new List<Double2>();

        // The point count caps the number of hull vertices, so the walk ends even without a
        // closing match.
        while (result.Count < multi_edges.Count)
        {
            // Add the new contour point to result.
            result.Add(min_p);

            // Detect the point whose normalized angle to dir is minimal.
            Double2 new_min_p = new Double2(); // Initialization to avoid warnings.
            // The sentinel survives only when no point lies at least the tolerance away, which
            // stops the walk below.
            double max_cos = Double.MinValue;
            foreach (Double2 p in multi_edges)
            {
                Double2 e = p - min_p;
                double dist = e.Length();
                // Points within the tolerance of the current vertex, including the vertex itself,
                // are skipped, so the cosine never divides by a near-zero length.
                if (dist >= g_arg_tolerance)
                {
                    double cos = e.Dot(dir) / dist;
                    // Strict comparison means the first of several equally aligned points in list
                    // order wins.
                    if (cos > max_cos)
                    {
                        max_cos = cos;
                        new_min_p = p;
                    }
                }
            }

            // Stops when nothing can be picked or the best next point is back at the start,
            // closing the hull.
            if (max_cos <= Double.MinValue || new_min_p.DistanceTo(result[0]) < g_arg_tolerance)
                break;

            if (result.Count > 1)
            {
                // Detect a nearly straight configuration.
                if (Double2.Normalized(result[0] - min_p).Dot(dir) >= max_cos - g_arg_tolerance)
                    break;
            }

            dir = Double2.Normalized(new_min_p - min_p);
            min_p = new_min_p;
        }
        return result;
    }

    // Compute simple polygons implied by the given multi_edges.
    public static List<Double2> BuildOutline(List<Double2> multi_edges)
    {
        // Empty input gives an empty outline.
        if (multi_edges.Count == 0)
            return new List<Double2>();

        Bounds2D bounds = new Bounds2D();
        int min_p = 0;
        for (int i = 1; i < multi_edges.Count; i++)
        {
            bounds.ExpandToInclude(multi_edges[i]);
            if (multi_edges[i].Y < multi_edges[min_p].Y)
                min_p = i;
        }

        // Tolerances scale with the drawing. A 200 by 80 extent gives max_error_shortening = 200 ×
        // 0.005 = 1.0 and error_shortening = 1.0 × 0.05 = 0.05.
        double max_error_shortening = Math.Max(bounds.Max.X - bounds.Min.X, bounds.Max.Y - bounds.Min.Y) * 0.005;
        double error_shortening = max_error_shortening * 0.05;

        // The hull uses a fixed 1e-05 tolerance whatever the drawing size.
        List<Double2> initial_contour = ComputeConvexHull(multi_edges, min_p, 1e-05);
        // Fewer than three hull points enclose no area, so the hull is returned as is.
        if (initial_contour.Count < 3) // Failed.
            return initial_contour;

        List<Double2> final_contour = new List<Double2>();

        // Connect the isolated segments into contours.
        for (int i = 0; i < initial_contour.Count; i++)
        {
            Double2 p1 = initial_contour[i];
            // p2 is the previous hull vertex, wrapping to the last one when i = 0, so the ray
            // p2→p1 is the hull edge arriving at p1.
            Double2 p2 = initial_contour[(i - 1 + initial_contour.Count) % initial_contour.Count];

            bool s = false;
            for (int j = 0; j < multi_edges.Count; j += 2)
            {
                // Requires exact equality: the hull edge from p1 to the next hull vertex must
                // exist as an input segment in either direction.
                if ((multi_edges[j] == p1 && multi_edges[j + 1] == initial_contour[(i + 1) % initial_contour.Count]) ||
                    (multi_edges[j + 1] == p1 && multi_edges[j] == initial_contour[(i + 1) % initial_contour.Count]))
                {
                    s = true;
                    break;
                }
            }

            if (s)
            {
                // A real edge keeps p1 alone; the next vertex is added by its own iteration.
                final_contour.Add(p1);
                continue;
            }

            // Connect p1 with a point which do not intersect with any edge.
            List<Double2> local_contour = new List<Double2>();
            bool new_points = false;
            // The trace takes at most one step per input point.
            while (local_contour.Count < multi_edges.Count)
            {
                Double2 new_point = new Double2(0.0, 0.0);
                Double2 new_p_temp = new_point;
                Double2 ray_start = p2;
                Double2 ray_end = p1;
                Double2 ray_vec = p1 - p2;
                // Extending the ray past p1 by max_error_shortening lets segments that stop just
                // short of p1 still meet it. lower_p and higher_p form the ray's bounding box.
                Double2 ray_vec_new = Double2.Normalized(ray_vec) * max_error_shortening;
                ray_end += ray_vec_new;
                Double2 lower_p = ray_start;
                Double2 higher_p = ray_start;
                if (ray_end.X < ray_start.X)
                    lower_p.X = ray_end.X;
                else
                    higher_p.X = ray_end.X;
                if (ray_end.Y < ray_start.Y)
                    lower_p.Y = ray_end.Y;
                else
                    higher_p.Y = ray_end.Y;

                double min_dist_s = double.MaxValue;
                double min_angle = double.MaxValue;
                for (int k = 0; k < multi_edges.Count; k += 2)
                {
                    Double2 q1 = multi_edges[k];
                    Double2 q2 = multi_edges[k + 1];

                    double dist_q1_p1 = q1.DistanceTo(p1);
                    double dist_q2_p1 = q2.DistanceTo(p1);

                    // If q1 or q2 is near to p1, do not calculate segment distance.
                    Double2 interection;
                    // An endpoint within max_error_shortening of p1 is used directly as the hit;
                    // q1 is chosen only if it is also closer than q2.
                    if (dist_q1_p1 < dist_q2_p1 && dist_q1_p1 < max_error_shortening)
                        interection = q1;
                    else if (dist_q2_p1 < max_error_shortening)
                        interection = q2;
                    else
                    {
                        // Adjust segment length.
                        Double2 vec_new = Double2.Normalized(q2 - q1) * max_error_shortening;
                        // Both ends of the segment are pushed outward by max_error_shortening
                        // before the box test and the range checks below.
                        q1 -= vec_new;
                        q2 += vec_new;

                        Double2 lower_q = q1;
                        Double2 higher_q = q1;
                        if (q2.X < q1.X)
                            lower_q.X = q2.X;
                        else
                            higher_q.X = q2.X;
                        if (q2.Y < q1.Y)
                            lower_q.Y = q2.Y;
                        else
                            higher_q.Y = q2.Y;

                        // Skips segments whose bounding box does not overlap the ray's box.
                        if (higher_q.X < lower_p.X || higher_q.Y < lower_p.Y ||
                            lower_q.Y > higher_p.Y || lower_q.X > higher_p.X)
                            continue;

                        // Now we know that the segment part is near to the ray.
                        interection = PolygonGeometry.IntersectLines(p2, p1, multi_edges[k], multi_edges[k + 1]);

                        // Keeps the hit only if its projection lies between ray_start and the
                        // extended ray_end on the ray, and between the extended q1 and q2 on the
                        // segment.
                        if (Double2.Dot(ray_vec, interection - ray_start) < 0.0 ||
                            Double2.Dot(ray_vec, interection - ray_end) > 0.0 ||
                            Double2.Dot(q2 - q1, interection - q1) < 0.0 ||
                            Double2.Dot(q2 - q1, interection - q2) > 0.0)
                            continue;
                    }

                    Double2 ip_vec = interection - p2;
                    double dist_s = ip_vec.Length();

                    // Hits within error_shortening of p2 are ignored, unless the hit is exactly
                    // p1, so the trace does not fall back onto where it came from.
                    if (dist_s > error_shortening || interection == p1)
                    {
                        // Candidates up to max_error_shortening farther than the nearest so far
                        // still compete on angle.
                        if (dist_s < min_dist_s + max_error_shortening)
                        {
                            const double FULL_CIRCLE = 2.0 * Math.PI;
                            // The roughly 2π default marks a segment end too close to the hit to
                            // give a direction. Real turns stay below π, so such an end ranks
                            // after them.
                            double angle_cur = (float)FULL_CIRCLE;
                            double angle_cur2 = angle_cur;
                            ip_vec = multi_edges[k] - interection;
                            double edge_q1_len = ip_vec.Length();
                            ip_vec = multi_edges[k + 1] - interection;
                            double edge_q2_len = ip_vec.Length();
                            // Each end's angle is a signed turn from the ray, counterclockwise
                            // positive, in [-π, π). Straight ahead gives (3π − 0.01) % 2π − π =
                            // −0.01. A left quarter turn gives π/2 − 0.01, and a right quarter
                            // turn gives −π/2 − 0.01. An exact reversal lands at π − 0.01.
                            double prev_angle = (float)Math.Atan2(ray_vec.Y, ray_vec.X);

                            // Calculate the angle of the ray to the outline segment.
                            if (edge_q1_len > error_shortening || edge_q1_len > edge_q2_len)
                                angle_cur = (Math.Atan2(multi_edges[k].Y - interection.Y, multi_edges[k].X - interection.X) - prev_angle + FULL_CIRCLE * 1.5 - 0.01) % FULL_CIRCLE - Math.PI;
                            if (edge_q2_len > error_shortening || edge_q2_len > edge_q1_len)
                                angle_cur2 = (Math.Atan2(multi_edges[k + 1].Y - interection.Y, multi_edges[k + 1].X - interection.X) - prev_angle + FULL_CIRCLE * 1.5 - 0.01) % FULL_CIRCLE - Math.PI;

                            // A candidate is skipped in three cases. The first is when both its
                            // ends turn left and either a straight or right-turning choice exists
                            // or the hit lies before p1. The second is when such a choice exists
                            // and this hit is farther by more than error_shortening. The third is
                            // when neither end turns less than the best and the hit is not nearer.
                            if (!(angle_cur > error_shortening &&
                                  angle_cur2 > error_shortening &&
                                  (min_angle < error_shortening || dist_s < ray_vec.Length())))
                                if (!(min_angle < error_shortening && min_dist_s + error_shortening < dist_s))
                                    if (!(angle_cur >= min_angle && angle_cur2 >= min_angle && dist_s > min_dist_s - error_shortening))
                                    {
                                        // Found a better match.

                                        min_dist_s = Math.Min(dist_s, min_dist_s);
                                        // The end with the smaller turn becomes where the next ray
                                        // aims, so the trace follows the most clockwise
                                        // continuation.
                                        min_angle = angle_cur < angle_cur2 ? angle_cur : angle_cur2;
                                        new_point = interection;
                                        new_p_temp = angle_cur < angle_cur2 ? multi_edges[k] : multi_edges[k + 1];
                                    }
                        }
                    }
                }

                // min_dist_s left at double.MaxValue, which exceeds float.MaxValue, means no
                // segment qualified.
                if (min_dist_s >= float.MaxValue)
                    break;

                // Set before the checks, so a stop at the next hull vertex, or a later step with
                // no hit, still keeps the points gathered so far.
                new_points = true;

                // Reaching the next hull vertex after at least one step ends this edge's trace;
                // that vertex is added by its own iteration.
                if (local_contour.Count > 0 && new_point.DistanceTo(initial_contour[(i + 1) % initial_contour.Count]) < error_shortening)
                    break;

                // Revisiting a traced point, or landing near any hull vertex other than i and i +
                // 1, abandons the trace and falls back to the hull vertex.
                for (int j = 0; j < local_contour.Count; j++)
                {
                    if (new_point == local_contour[j])
                    {
                        new_points = false;
                        break;
                    }
                }

                for (int j = 0; j < initial_contour.Count; j++)
                {
                    if (j != i && j != (i + 1) % initial_contour.Count &&
                        new_point.DistanceTo(initial_contour[j]) < error_shortening)
                    {
                        new_points = false;
                        break;
                    }
                }

                if (!new_points)
                    break;

                // Add result.
                local_contour.Add(new_point);
                // The next ray runs from the hit toward the chosen segment end.
                p2 = new_point;
                p1 = new_p_temp;
            }

            // A successful trace replaces hull vertex i with the traced points; otherwise vertex i
            // stays.
            if (new_points)
                final_contour.AddRange(local_contour);
            else
                final_contour.Add(initial_contour[i]);
        }
        return final_contour;
    }

    public static List<List<Double2>> JoinSegments(
                                         List<Double2> multi_edges, double g_arg_tolerance)
    {
        // Fewer than two points hold no segment; an odd trailing point is ignored by the Count / 2
        // loop.
        if (multi_edges.Count < 2)
            return new List<List<Double2>>();

        List<List<Double2>> multi_edge_network = new List<List<Double2>>();

        for (int i = 0; i < multi_edges.Count / 2; i++)
        {
            // Look for new edges and add them as temporary chains.
            List<Double2> new_edge = new List<Double2>();
            new_edge.Add(multi_edges[i * 2]);
            new_edge.Add(multi_edges[i * 2 + 1]);
            multi_edge_network.Add(new_edge);
        }

        // Connect the chains to networks.
        List<List<Double2>> multi_edge_networks = new List<List<Double2>>();

        // Chains are popped from the end of a work list. A popped chain merges into the first
        // matching network, searched from the back, and the merged network goes back on the work
        // list; an unmatched chain becomes a network. Each merge removes one chain, so the loop
        // ends. Example: with A–B and B–C, B–C becomes a network, then A–B matches its start
        // through u2, giving A, B, C.
        while (multi_edge_network.Count > 0)
        {
            // Look for an edges chain and separate it from the list.
            List<Double2> this_edge_network = multi_edge_network[multi_edge_network.Count - 1];
            multi_edge_network.RemoveAt(multi_edge_network.Count - 1);

            bool new_network = true;

            // Look for edge networks with a common endpoint.
            for (int j = multi_edge_networks.Count - 1; j >= 0; j--)
            {
                List<Double2> test_net = multi_edge_networks[j];

                // u flags compare the network's start, s flags its end, each against both ends of
                // the chain.
                bool u1 = test_net[0].DistanceTo(this_edge_network[0]) < g_arg_tolerance;
                bool u2 = test_net[0].DistanceTo(this_edge_network[this_edge_network.Count - 1]) < g_arg_tolerance;
                bool s1 = test_net[test_net.Count - 1].DistanceTo(this_edge_network[0]) < g_arg_tolerance;
                bool s2 = test_net[test_net.Count - 1].DistanceTo(this_edge_network[this_edge_network.Count - 1]) < g_arg_tolerance;

                // Connect networks.
                if (s1 || s2)
                {
                    // Appending: a chain that touches with its end is reversed so it starts at the
                    // join, and the network's last point is dropped as the shared one.
                    if (s2) this_edge_network.Reverse();
                    test_net.RemoveAt(test_net.Count - 1); // Remove Duplicate
                    test_net.AddRange(this_edge_network);
                }
                else if (u2 || u1)
                {
                    // Prepending: a chain that touches with its start is reversed so it ends at
                    // the join, and its last point is dropped as the shared one.
                    if (u1) this_edge_network.Reverse();
                    this_edge_network.RemoveAt(this_edge_network.Count - 1); // Remove Duplicate
                    test_net.InsertRange(0, this_edge_network);
                }
                if (u1 || s2 || u2 || s1)
                {
                    new_network = false;
                    multi_edge_networks.RemoveAt(j);
                    // The merged network re-enters the work list because its new ends may touch
                    // another network.
                    multi_edge_network.Add(test_net);
                    break;
                }
            }
            if (new_network)
                multi_edge_networks.Add(this_edge_network);
        }

        // Drop the closing point of each closed contour.
        foreach (List<Double2> multi_edge in multi_edge_networks)
        {
            Double2 p = multi_edge[0];
            // Ends within tolerance mark a closed loop, and the repeated point is removed.
            if (p.DistanceTo(multi_edge[multi_edge.Count - 1]) < g_arg_tolerance)
                multi_edge.RemoveAt(multi_edge.Count - 1);
        }

        return multi_edge_networks;
    }
}
