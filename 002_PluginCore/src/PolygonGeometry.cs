using System;
using System.Collections.Generic;
using System.Globalization;

internal sealed class PolygonGeometry {
	public static double Determinant2x2(double a, double b, double c, double d) {
		return a * d - b * c;
	}
	private static bool IsCounterClockwise(Double2 a, Double2 b, Double2 c) {
		return (c.Y - a.Y) * (b.X - a.X) > (b.Y - a.Y) * (c.X - a.X);
	}
	public static bool SegmentsCross(Double2 a, Double2 b, Double2 c, Double2 d) {
		// Strict test: endpoints exactly on the other segment count as on one side, so touching
		// segments are not reported as crossing.
		if (IsCounterClockwise(a, c, d) == IsCounterClockwise(b, c, d)) {
			return false;
		}
		return !(IsCounterClockwise(a, b, c) == IsCounterClockwise(a, b, d));
	}
	public static Double2 IntersectLines(Double2 a, Double2 b, Double2 c, Double2 d) {
		double x1 = a.X;
		double x2 = b.X;
		double x3 = c.X;
		double x4 = d.X;
		double y1 = a.Y;
		double y2 = b.Y;
		double y3 = c.Y;
		double y4 = d.Y;
		// Intersection of the infinite lines; parallel lines divide by zero and yield infinities
		// or NaN.
		double x = Determinant2x2(Determinant2x2(x1, y1, x2, y2), x1 - x2, Determinant2x2(x3, y3, x4, y4), x3 - x4) / Determinant2x2(x1 - x2, y1 - y2, x3 - x4, y3 - y4);
		double y = Determinant2x2(Determinant2x2(x1, y1, x2, y2), y1 - y2, Determinant2x2(x3, y3, x4, y4), y3 - y4) / Determinant2x2(x1 - x2, y1 - y2, x3 - x4, y3 - y4);
		return new Double2(x, y);
	}
	public static Double2? TryIntersectSegments(Double2 a, Double2 b, Double2 c, Double2 d, double tolerance) {
		Double2 first = b - a;
		Double2 second = d - c;
		Double2 offset = c - a;
		double firstCross = offset.Dot(new Double2(-first.Y, first.X));
		double secondCross = offset.Dot(new Double2(-second.Y, second.X));
		double denominator = first.Dot(new Double2(-second.Y, second.X));
		// The sign of the denominator sets which inequality direction bounds both parameters to
		// (0, 1); the tolerance trims hits near either end.
		if (denominator > 0.0) {
			if (firstCross < 0.0 + tolerance || firstCross + tolerance > denominator) {
				return null;
			}
			if (secondCross < 0.0 + tolerance || secondCross + tolerance > denominator) {
				return null;
			}
		} else {
			if (firstCross + tolerance > 0.0 || firstCross < denominator + tolerance) {
				return null;
			}
			if (secondCross + tolerance > 0.0 || secondCross < denominator + tolerance) {
				return null;
			}
		}
		double factor = firstCross / denominator;
		return c + (d - c) * factor;
	}
	public static double BoundingDistance(Double2 point, Double2 min, Double2 max) {
		double dx = Math.Max(0.0, Math.Max(min.X - point.X, point.X - max.X));
		double dy = Math.Max(0.0, Math.Max(min.Y - point.Y, point.Y - max.Y));
		return Math.Sqrt(dx * dx + dy * dy);
	}
	/// <summary>
	/// Returns 1 if every point is inside, -1 if every point is outside, and 0 for mixed cases, for
	/// a path crossing a ring edge, or for an empty point list. A rule of 1 selects even-odd; any
	/// other value selects non-zero winding.
	/// </summary>
	public static int ClassifyContainment(List<Double2> points, List<List<Double2>> rings, int rule) {
		bool evenOdd = rule == 1;
		// The ray endpoint far away acts as infinity; points beyond it are not handled.
		Double2 far = new Double2(1E+30, 1E+30);
		bool inside = false;
		bool outside = false;
		for (int i = 0; i < points.Count; i++) {
			// Even-odd counts the ray's crossings; non-zero winding sums their directions.
			int count = 0;
			for (int r = 0; r < rings.Count; r++) {
				for (int k = 0; k < rings[r].Count; k++) {
					Double2 a = rings[r][k % rings[r].Count];
					Double2 b = rings[r][(k + 1) % rings[r].Count];
					if (SegmentsCross(a, b, points[i], far)) {
						count += evenOdd || !IsCounterClockwise(points[i], a, b) ? 1 : -1;
					}
				}
			}
			if (evenOdd ? count % 2 == 0 : count == 0) {
				outside = true;
			} else {
				inside = true;
			}
			if (outside & inside) {
				return 0;
			}
		}
		for (int r = 0; r < rings.Count; r++) {
			for (int k = 0; k < rings[r].Count; k++) {
				for (int i = 0; i < points.Count - 1; i++) {
					if (SegmentsCross(rings[r][k % rings[r].Count], rings[r][(k + 1) % rings[r].Count], points[i], points[i + 1])) {
						return 0;
					}
				}
			}
		}
		if (inside) {
			return 1;
		}
		if (outside) {
			return -1;
		}
		return 0;
	}
	public static bool HasPositiveArea(List<Double2> points) {
		// True when the signed area is negative, i.e. for clockwise order under the usual y-up
		// convention.
		return SignedArea(points) < 0.0;
	}
	public static double SignedArea(List<Double2> points) {
		double sum = 0.0;
		int i = 0;
		while (i < points.Count) {
			sum += points[(i + 1) % points.Count].X * points[i].Y - points[i].X * points[(i + 1) % points.Count].Y;
			i++;
		}
		return 0.5 * sum;
	}
	public static Double2? IntersectSegments(Double2 a, Double2 b, Double2 c, Double2 d) {
		Double2? factors = SolveIntersection(a, b, c, d);
		if (!factors.HasValue) {
			return null;
		}
		return new Double2(a.X + factors.Value.X * (b.X - a.X), a.Y + factors.Value.X * (b.Y - a.Y));
	}
	public static Double2? SolveIntersection(Double2 a, Double2 b, Double2 c, Double2 d) {
		double x1 = a.X;
		double y1 = a.Y;
		double x2 = b.X;
		double y2 = b.Y;
		double x3 = c.X;
		double y3 = c.Y;
		double x4 = d.X;
		double y4 = d.Y;
		double denominator = (y4 - y3) * (x2 - x1) - (x4 - x3) * (y2 - y1);
		// Nearly parallel segments are treated as having no intersection. The factors are not
		// range-checked, so callers get hits on the extended lines.
		if (Math.Abs(denominator) < 1E-05) {
			return null;
		}
		denominator = 1.0 / denominator;
		double firstFactor = ((x4 - x3) * (y1 - y3) - (y4 - y3) * (x1 - x3)) * denominator;
		double secondFactor = ((x2 - x1) * (y1 - y3) - (y2 - y1) * (x1 - x3)) * denominator;
		return new Double2(firstFactor, secondFactor);
	}
	public static double PointSegmentDistance(Double2 start, Double2 end, Double2 point) {
		Double2 direction = end - start;
		Double2 fromStart = point - start;
		// Past the start the nearest point is the start itself; past the end it is the end. A
		// zero-length segment takes the first branch only if the dot is negative, otherwise it
		// reaches a normalized zero vector.
		if (direction.Dot(fromStart) < 0.0) {
			return fromStart.Length();
		}
		Double2 fromEnd = point - end;
		if (direction.Dot(fromEnd) > 0.0) {
			return fromEnd.Length();
		}
		Double2 normal = new Double2(0.0 - direction.Y, direction.X);
		normal.Normalize();
		return Math.Abs(normal.Dot(fromStart));
	}
	public static double SignedLineDistance(Double2 start, Double2 end, Double2 point) {
		Double2 direction = end - start;
		direction.Normalize();
		Double2 fromStart = point - start;
		Double2 normal = new Double2(0.0 - direction.Y, direction.X);
		normal.Normalize();
		return normal.Dot(fromStart);
	}
	public static bool IsInsideAnyRing(Double2 point, List<List<Double2>> rings, bool requireAll) {
		// With requireAll, the result starts true and an empty list returns true; without it, the
		// result starts false.
		bool result = requireAll;
		foreach (List<Double2> ring in rings) {
			if (requireAll) {
				result &= IsInsideByCrossing(point, ring);
			} else {
				result |= IsInsideByCrossing(point, ring);
			}
		}
		return result;
	}
	public static double OrientationCross(Double2 a, Double2 b, Double2 c) {
		return (b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y);
	}
	/// <summary>
	/// Standard crossing-count winding number: upward edges with the point on their left add one,
	/// downward edges with it on their right subtract one.
	/// </summary>
	public static int ComputeWindingNumber(Double2 point, List<Double2> ring) {
		int count = ring.Count;
		int winding = 0;
		for (int i = 0; i < count; i++) {
			if (ring[i].Y <= point.Y) {
				if (ring[(i + 1) % count].Y > point.Y && OrientationCross(ring[i], ring[(i + 1) % count], point) > 0.0) {
					winding++;
				}
			} else if (ring[(i + 1) % count].Y <= point.Y && OrientationCross(ring[i], ring[(i + 1) % count], point) < 0.0) {
				winding--;
			}
		}
		return winding;
	}
	public static bool IsInsideWinding(Double2 point, List<Double2> ring) {
		return ComputeWindingNumber(point, ring) != 0;
	}
	public static bool IsInsideByCrossing(Double2 point, List<Double2> ring) {
		int crossings = 0;
		for (int i = 1; i <= ring.Count; i++) {
			if (ring[i - 1].Y > point.Y != ring[i % ring.Count].Y > point.Y) {
				// An edge wholly to the right of the point always crosses the rightward ray, so
				// the intersection is not computed.
				if (ring[i - 1].X > point.X && ring[i % ring.Count].X > point.X) {
					crossings++;
					continue;
				}
				if (ring[i - 1].X > point.X != ring[i % ring.Count].X > point.X && IntersectLines(ring[i - 1], ring[i % ring.Count], new Double2(point.X, point.Y), new Double2(point.X + 1.0, point.Y)).X > point.X) {
					crossings++;
				}
			}
		}
		if (crossings % 2 != 0) {
			return true;
		}
		return false;
	}
	public static void RemoveClosePoints(List<Double2> points, double tolerance) {
		// Walking backwards keeps unvisited indices valid after RemoveAt. At i = Count - 1 the
		// comparison wraps to index 0, so the first point may be dropped.
		for (int i = points.Count - 1; i >= 0; i--) {
			if (points[i].DistanceTo(points[(i + 1) % points.Count]) < tolerance) {
				points.RemoveAt((i + 1) % points.Count);
			}
		}
	}
	public static void RemoveCollinearPoints(List<Double2> points, double tolerance) {
		for (int i = points.Count - 1; i >= 0; i--) {
			Double2 previous = points[i];
			Double2 current = points[(i + 1) % points.Count];
			Double2 next = points[(i + 2) % points.Count];
			Double2 incoming = current - previous;
			Double2 outgoing = next - current;
			incoming.Normalize();
			outgoing.Normalize();
			double alignment = Math.Abs(incoming.Dot(outgoing));
			// Absolute value makes reversing (180°) turns count as collinear too, so spikes are
			// removed along with straight runs.
			if (alignment < 1.0 + tolerance && alignment > 1.0 - tolerance) {
				points.RemoveAt((i + 1) % points.Count);
			}
		}
	}
}
