/*
 * Builds outlines from 2D points and from line segments given as consecutive endpoint pairs.
 * GiftWrap walks a convex hull from the lowest point, taking the smallest turn at each step.
 * TraceBoundary runs that walk over all segment endpoints. Then, for each hull edge that is not
 * itself an input segment, it tries to replace the edge's start vertex with a chain of points
 * found by stepping from segment to segment. JoinSegments works on its own, chaining segments
 * whose ends meet within a tolerance into polylines.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// 2d convex hull, extended to make suitable for shrink-wrapping:
// - Computes the convex hull of a set of 2d line segments
// - Each segment may be traversed freely in either direction
// - The initial hull treats points closer than 0.00001 as the same point

internal sealed class GeometryAlgorithms
{
		public static List<Double2> GiftWrap(List<Double2> points, double epsilon)
		{
			int start = 0;
			for (int i = 1; i < points.Count; i++)
			{
				// The comparison is strict, so on equal Y the earlier index stays the start.
				if (points[i].Y < points[start].Y)
					start = i;
			}
            return GiftWrap(points, start, epsilon);
        }

        /// <summary>
        /// Starting at points[start] and heading along +X, each step takes the point whose
        /// direction has the largest cosine with the previous step. Example, square
        /// (0,0),(2,0),(2,2),(0,2), start 0: from (0,0) the cosines are 1, 0.707 and 0, so (2,0) is
        /// taken. From (2,0) heading +X, (2,2) wins with 0. From (2,2) heading +Y, (0,2) wins with
        /// 0. The output then holds four points and the count cap ends the loop.
        /// </summary>
        private static List<Double2> GiftWrap(List<Double2> points, int start, double epsilon)
		{
	        Double2 prev = points[start];
	        Double2 prevSeg = new Double2(1, 0);
	        List<Double2> output = new List<Double2>();

	        // Never emits more points than were given, which bounds the loop even when the closing
	        // checks below never fire.
	        while (output.Count < points.Count)
	        {
		        output.Add(prev);

                // compute best direction as a function of dot(segment, prev direction) / len(segment)
		        Double2 nextPoint = default;
		        double nextDot = double.MinValue;
		        foreach (Double2 p in points)
		        {
			        Double2 dir = p - prev;
			        double len = dir.Length();
			        // Points within epsilon of the current point are skipped, so duplicates of it
			        // can never be chosen.
			        if (len < epsilon) continue;
			        // prevSeg is kept at unit length, so dividing by len gives the cosine of the
			        // turn.
			        double dot = dir.Dot(prevSeg) / len;
			        // Strict comparison keeps the first of several equally good candidates.
			        if (dot <= nextDot) continue;
			        nextDot = dot;
			        nextPoint = p;
		        }

		        // Stops when no point lay farther than epsilon from prev, or when the best point
		        // is back at the start.
		        if (nextDot == double.MinValue || nextPoint.DistanceTo(output[0]) < epsilon) // empty or loop
			        break;
		        // Also stops once heading back to the first point turns no more than the best
		        // candidate, so the hull closes rather than taking a near-equal detour.
		        if (output.Count > 1 && Double2.Normalized(output[0] - prev).Dot(prevSeg) >= nextDot - epsilon) // closing the loop is as good
			        break;
		        prevSeg = Double2.Normalized(nextPoint - prev);
		        prev = nextPoint;
	        }

	        return output;
		}

        /// Returns a convex hull of a bag of line segments, given as pairs of consecutive endpoints.
        ///
        /// Where an edge of the hull is not one of the segments, it is replaced by the points at which
        /// the boundary hits the segments, found by walking from segment to segment.
        public static List<Double2> TraceBoundary(List<Double2> segments)
        {
            if (segments.Count == 0)
                return new List<Double2>();

            Bounds2D bounds = new Bounds2D();
            int start = 0;
            for (int i = 1; i < segments.Count; i++)
            {
                bounds.ExpandToInclude(segments[i]);
                // The hull start is the lowest endpoint, with the same strict tie rule as the
                // public GiftWrap.
                if (segments[i].Y < segments[start].Y)
                    start = i;
            }
            // dist is 0.5% of the larger bounds extent and serves as snapping and extension
            // distance; epsilon is 5% of it. For a 200 by 50 extent, dist = 1 and epsilon = 0.05.
            double dist = Math.Max(bounds.Max.X - bounds.Min.X, bounds.Max.Y - bounds.Min.Y) * 0.005;
            double epsilon = dist * 0.05;

            // The hull uses a fixed tolerance, independent of the extent-based epsilon, and a hull
            // of fewer than three points is returned unchanged.
            List<Double2> inputOutput = GiftWrap(segments, start, 0.00001);
            if (inputOutput.Count < 3)
                return inputOutput;

            List<Double2> output = new List<Double2>();

            for (int i = 0; i < inputOutput.Count; i++)
            {
                Double2 p0 = inputOutput[i];
                // dir holds the previous hull vertex (the last one when i is 0) and is the origin
                // of the query line through p0.
                Double2 dir = inputOutput[(i - 1 + inputOutput.Count) % inputOutput.Count];

                bool found = false;
                // An edge counts as an input segment only when the == operator matches both
                // endpoints, in either orientation.
                for (int j = 0; j < segments.Count; j += 2)
                {
                    if ((segments[j] == p0 && segments[j + 1] == inputOutput[(i + 1) % inputOutput.Count]) ||
                        (segments[j + 1] == p0 && segments[j] == inputOutput[(i + 1) % inputOutput.Count]))
                    {
                        found = true;
                        break;
                    }
                }

                // edge exists in the hull
                if (found)
                {
                    output.Add(p0);
                    continue;
                }
                List<Double2> edgeHits = new List<Double2>();
                bool addMore = false;
                // The walk stops after as many hits as there are endpoints, which bounds it when
                // no other stop fires.
                while (edgeHits.Count < segments.Count)
                {
                    Double2 iBest = new Double2(0, 0);
                    Double2 sBest = iBest;
                    Double2 origin = dir;
                    Double2 a = p0;
                    // The query runs from origin through p0, extended past p0 by dist along d;
                    // minP and maxP form its bounding box.
                    Double2 d = p0 - dir;
                    Double2 offs = Double2.Normalized(d) * dist;
                    a += offs;
                    Double2 minP = origin;
                    Double2 maxP = origin;
                    if (a.X < origin.X)
                        minP.X = a.X;
                    else
                        maxP.X = a.X;
                    if (a.Y < origin.Y)
                        minP.Y = a.Y;
                    else
                        maxP.Y = a.Y;

                    double minDist = double.MaxValue;
                    double minAngle = double.MaxValue;
                    for (int j = 0; j < segments.Count; j += 2)
                    {
                        Double2 zi = segments[j];
                        Double2 zj = segments[j + 1];
                        Double2 pi;
                        double dia = zi.DistanceTo(p0);
                        double doa = zj.DistanceTo(p0);
                        // A segment with an endpoint within dist of p0 snaps to that endpoint, the
                        // nearer one when both are close, instead of being intersected.
                        if (!(dia < doa && dia < dist))
                        {
                            if (doa < dist)
                            {
                                pi = zj;
                            }
                            else
                            {
                                // compute the intersection with the hull edge
                                offs = Double2.Normalized(zj - zi) * dist;
                                // zi and zj now hold the segment lengthened by dist at both ends,
                                // so hits just beyond an endpoint still count in the tests below.
                                zi -= offs;
                                zj += offs;
                                Double2 minBB = zi;
                                Double2 maxBB = zi;
                                if (zj.X < zi.X)
                                    minBB.X = zj.X;
                                else
                                    maxBB.X = zj.X;
                                if (zj.Y < zi.Y)
                                    minBB.Y = zj.Y;
                                else
                                    maxBB.Y = zj.Y;
                                // Segments whose box misses the query box are rejected before the
                                // line intersection is computed.
                                if (maxBB.X < minP.X || maxBB.Y < minP.Y || minBB.Y > maxP.Y || minBB.X > maxP.X)
                                    continue;

                                pi = PolygonGeometry.IntersectLines(dir, p0, segments[j], segments[j + 1]);
                                // The intersection of the two infinite lines is kept only if it
                                // lies between origin and a along d, and within the lengthened
                                // segment.
                                if (Double2.Dot(d, pi - origin) < 0 || Double2.Dot(d, pi - a) > 0
                                    || Double2.Dot(zj - zi, pi - zi) < 0 || Double2.Dot(zj - zi, pi - zj) > 0)
                                    continue;
                            }
                        }
                        else
                        {
                            pi = dia < doa ? zi : zj;
                        }

                        Double2 vab = pi - dir;
                        double lab = vab.Length();
                        // Drops candidates lying on the query origin, other than p0 itself.
                        if (lab <= epsilon && pi != p0)
                            continue;
                        // Candidates farther than the best so far plus dist are skipped; the slack
                        // lets the angle tie-breaker choose among hits at nearly equal distance.
                        if (lab >= minDist + dist)
                            continue;

                        // ai and bi become the directions of the segment's endpoints seen from pi,
                        // relative to d and wrapped by the modulo. An endpoint within epsilon of
                        // pi is measured only if it is the farther one; otherwise it keeps this
                        // start value.
                        double ai = 6.2831854820251465;
                        double bi = ai;
                        Double2 rib = segments[j] - pi;
                        double lib = rib.Length();
                        rib = segments[j + 1] - pi;
                        double rbi = rib.Length();
                        double siAngle = (float)Math.Atan2(d.Y, d.X);

                        if (lib > epsilon || lib > rbi)
                        {
                            ai = (Math.Atan2(segments[j].Y - pi.Y, segments[j].X - pi.X) - siAngle + 9.42477796076938 - 0.01) % (Math.PI * 2) - Math.PI;
                        }

                        if (rbi > epsilon || rbi > lib)
                        {
                            bi = (Math.Atan2(segments[j + 1].Y - pi.Y, segments[j + 1].X - pi.X) - siAngle + 9.42477796076938 - 0.01) % (Math.PI * 2) - Math.PI;
                        }

                        // A candidate qualifies if an endpoint's angle is at most epsilon, or,
                        // while the best angle is not below epsilon, if it lies at least as far
                        // from origin as p0.
                        if (ai <= epsilon || bi <= epsilon || (minAngle >= epsilon && lab >= d.Length()))
                        {
                            if (minAngle >= epsilon || minDist + epsilon >= lab)
                            {
                                // as a tie-breaker prefer the smallest angle
                                if (ai < minAngle || bi < minAngle || lab <= minDist - epsilon)
                                {
                                    // sBest keeps the endpoint with the smaller angle, which
                                    // becomes the next p0, so the walk continues along the segment
                                    // toward it.
                                    minDist = Math.Min(lab, minDist);
                                    minAngle = ai < bi ? ai : bi;
                                    iBest = pi;
                                    sBest = ai < bi ? segments[j] : segments[j + 1];
                                }
                            }
                        }
                    }

                    // minDist starts at double.MaxValue, so any accepted candidate brings it below
                    // float.MaxValue. Otherwise the walk ends, keeping earlier hits if a previous
                    // step set addMore.
                    if (minDist < float.MaxValue)
                    {
                        addMore = true;
                        //we have found at least one point
                        if (edgeHits.Count > 0)
                        {
                            // After the first hit, reaching the next hull vertex ends the walk
                            // with addMore still true, so the hits are kept.
                            if (iBest.DistanceTo(inputOutput[(i + 1) % inputOutput.Count]) < epsilon)
                                break;
                        }
                        // A hit already in the chain discards the whole chain for this vertex.
                        for (int j = 0; j < edgeHits.Count; j++)
                            if (iBest == edgeHits[j])
                            {
                                addMore = false;
                                break;
                            }

                        for (int j = 0; j < inputOutput.Count; j++)  // ignore vertices of the current output convex hull
                        {
                            if (j != i && j != (i + 1) % inputOutput.Count && iBest.DistanceTo(inputOutput[j]) < epsilon)
                            {
                                addMore = false;
                                break;
                            }
                        }

                        // With addMore false, the original hull vertex is used instead of any
                        // hits.
                        if (!addMore)
                            break;

                        edgeHits.Add(iBest);
                        dir = iBest;
                        // The next query starts at the hit and heads for the chosen endpoint of
                        // the hit segment.
                        p0 = sBest;
                    }
                    else
                        break;
                }

                // The chain replaces vertex i entirely; p0 appears only if it was itself one of
                // the hits.
                if (addMore)
                    output.AddRange(edgeHits);
                else
                    output.Add(inputOutput[i]);
            }
            return output;
        }

        /// Converts a set of line segments into ordered polylines. The result may have multiple loops.
        public static List<List<Double2>> JoinSegments(List<Double2> l, double epsilon)
        {
            // An odd trailing point forms no pair and is ignored by the loop below.
            if (l.Count < 2)
                return new List<List<Double2>>();
            List<List<Double2>> loops = new List<List<Double2>>();
            List<List<Double2>> lines = new List<List<Double2>>();
            for (int i = 0; i < l.Count / 2; i++)
            {
                List<Double2> line = new List<Double2>();
                line.Add(l[i * 2]);
                line.Add(l[i * 2 + 1]);
                lines.Add(line);
            }

            while (lines.Count > 0)
            {
                // Each merge pushes its result back onto lines and removes one piece, so the outer
                // loop ends.
                List<Double2> line = lines[lines.Count - 1];
                lines.RemoveAt(lines.Count - 1);
                bool connected = true;

                // Only the first loop, searched newest first, that touches the line is merged. The
                // line's first and last points are matched against the loop's ends within epsilon.
                for (int i = loops.Count - 1; i >= 0; i--)
                {
                    List<Double2> loop = loops[i];
                    Double2 loopFrontPt = loop[0];
                    bool loopFrontAtLineBack = loopFrontPt.DistanceTo(line[0]) < epsilon;
                    bool loopFrontAtLineFront = loopFrontPt.DistanceTo(line[line.Count - 1]) < epsilon;
                    Double2 loopBackPt = loop[loop.Count - 1];
                    bool loopBackAtLineBack = loopBackPt.DistanceTo(line[0]) < epsilon;
                    bool loopBackAtLineFront = loopBackPt.DistanceTo(line[line.Count - 1]) < epsilon;

                    // add the line to the end of the loop, if connected
                    if (loopBackAtLineBack || loopBackAtLineFront)
                    {
                        // The loop's last point duplicates the joining end of the line, so it is
                        // dropped; the line is reversed when its last point is the one that
                        // touches.
                        if (loopBackAtLineFront)
                            line.Reverse();
                        loop.RemoveAt(loop.Count - 1);
                        loop.AddRange(line);
                    }
                    // add the line to the front of the loop, if connected
                    else if (loopFrontAtLineFront || loopFrontAtLineBack)
                    {
                        // Reversing makes the line's last point the touching one, and that
                        // duplicate is dropped before the line is inserted at the front.
                        if (loopFrontAtLineBack)
                            line.Reverse();
                        line.RemoveAt(line.Count - 1);
                        loop.InsertRange(0, line);
                    }

                    // a merged loop goes back to the lines for further processing
                    if (loopFrontAtLineBack || loopFrontAtLineFront || loopBackAtLineFront || loopBackAtLineBack)
                    {
                        connected = false;
                        loops.RemoveAt(i);
                        // Example, (0,0)-(1,0), (1,0)-(1,1), (1,1)-(0,0): the last segment starts
                        // a loop. The middle one is prepended, giving (1,0),(1,1),(0,0), and the
                        // first is appended, giving (1,0),(1,1),(0,0),(1,0).
                        lines.Add(loop);
                        break;
                    }

                }

                if (connected)
                    loops.Add(line);
            }

            foreach (List<Double2> loop in loops)
            {
                Double2 p = loop[0];
                // A closed chain ends on its start point, so the duplicate is removed; in the
                // example above, the result is (1,0),(1,1),(0,0).
                if (p.DistanceTo(loop[loop.Count - 1]) < epsilon)
                    loop.RemoveAt(loop.Count - 1);
            }

            return loops;
        }
    }
