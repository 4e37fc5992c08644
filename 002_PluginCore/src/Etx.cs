using System;
using System.Collections.Generic;
using System.Globalization;

internal static class VertexGeometry {
	public static bool TestCategory(ComparisonKind kind, int value) {
		switch (kind) {
		case ComparisonKind.Odd:
			return (value & 1) == 1;
		case ComparisonKind.NonZero:
			return value != 0;
		case ComparisonKind.Positive:
			return value > 0;
		case ComparisonKind.Negative:
			return value < 0;
		case ComparisonKind.AbsGeqTwo:
			return value >= 2 || value <= -2;
		default:
			throw new Exception(StringResolver.Decode(344128150));
		}
	}
	/// <summary>
	/// True also for collinear points (&gt;= 0).
	/// </summary>
	public static bool IsCounterClockwise(FaceRing a, FaceRing b, FaceRing c) {
		return a.fco * (b.fcp - c.fcp) + b.fco * (c.fcp - a.fcp) + c.fco * (a.fcp - b.fcp) >= 0f;
	}
	public static bool IsSamePoint(FaceRing a, FaceRing b) {
		if (a.fco != b.fco) {
			return false;
		}
		return a.fcp == b.fcp;
	}
	/// <summary>
	/// Lexicographic order on (fco, fcp); equal points count as ordered, so swaps leave ties
	/// unchanged.
	/// </summary>
	public static bool IsOrderedBefore(FaceRing a, FaceRing b) {
		if (a.fco < b.fco) {
			return true;
		}
		if (a.fco != b.fco) {
			return false;
		}
		return a.fcp <= b.fcp;
	}
	/// <summary>
	/// Returns b's offset from the chord a–c, measured at b's position in the other coordinate; 0
	/// when a and c coincide in that coordinate. The branch interpolates from the nearer end for
	/// precision.
	/// </summary>
	public static float InterpolateY(FaceRing a, FaceRing b, FaceRing c) {
		float gapLeft = b.fco - a.fco;
		float gapRight = c.fco - b.fco;
		if (gapLeft + gapRight > 0f) {
			if (gapLeft < gapRight) {
				return b.fcp - a.fcp + (a.fcp - c.fcp) * (gapLeft / (gapLeft + gapRight));
			}
			return b.fcp - c.fcp + (c.fcp - a.fcp) * (gapRight / (gapLeft + gapRight));
		}
		return 0f;
	}
	/// <summary>
	/// Cheaper value with the same sign as InterpolateY; used when only the side matters.
	/// </summary>
	public static float SignedWeightSumX(FaceRing a, FaceRing b, FaceRing c) {
		float gapLeft = b.fco - a.fco;
		float gapRight = c.fco - b.fco;
		if (gapLeft + gapRight > 0f) {
			return (b.fcp - c.fcp) * gapLeft + (b.fcp - a.fcp) * gapRight;
		}
		return 0f;
	}
	public static bool IsOrderedBeforeByY(FaceRing a, FaceRing b) {
		if (a.fcp < b.fcp) {
			return true;
		}
		if (a.fcp != b.fcp) {
			return false;
		}
		return a.fco <= b.fco;
	}
	public static float InterpolateX(FaceRing a, FaceRing b, FaceRing c) {
		float gapLeft = b.fcp - a.fcp;
		float gapRight = c.fcp - b.fcp;
		if (gapLeft + gapRight > 0f) {
			if (gapLeft < gapRight) {
				return b.fco - a.fco + (a.fco - c.fco) * (gapLeft / (gapLeft + gapRight));
			}
			return b.fco - c.fco + (c.fco - a.fco) * (gapRight / (gapLeft + gapRight));
		}
		return 0f;
	}
	public static float SignedWeightSumY(FaceRing a, FaceRing b, FaceRing c) {
		float gapLeft = b.fcp - a.fcp;
		float gapRight = c.fcp - b.fcp;
		if (gapLeft + gapRight > 0f) {
			return (b.fco - c.fco) * gapLeft + (b.fco - a.fco) * gapRight;
		}
		return 0f;
	}
	public static bool IsForwardEdge(Edge edge) {
		return IsOrderedBefore(edge.fde(), edge.fcy);
	}
	public static bool IsReverseEdge(Edge edge) {
		return IsOrderedBefore(edge.fcy, edge.fde());
	}
	public static float ManhattanDistance(FaceRing a, FaceRing b) {
		return Math.Abs(a.fco - b.fco) + Math.Abs(a.fcp - b.fcp);
	}
	public static void AccumulateWeight(Edge target, Edge source) {
		target.fdb += source.fdb;
		target.fcv.fdb += source.fcv.fdb;
	}
	/// <summary>
	/// Weighted blend that leans toward the value with the larger weight. Negative weights count as
	/// zero; two zero weights give the plain average. Example: weights 1 and 3 with values 0 and 8
	/// give 0 + 8 * 1/4 = 2.
	/// </summary>
	public static float BlendValues(float weightA, float valueA, float weightB, float valueB) {
		if (weightA < 0f) {
			weightA = 0f;
		}
		if (weightB < 0f) {
			weightB = 0f;
		}
		if (!(weightA <= weightB)) {
			return valueB + (valueA - valueB) * (weightB / (weightA + weightB));
		}
		if (weightB != 0f) {
			return valueA + (valueB - valueA) * (weightA / (weightA + weightB));
		}
		return (valueA + valueB) / 2f;
	}
	private static void Swap(ref FaceRing a, ref FaceRing b) {
		FaceRing temp = a;
		a = b;
		b = temp;
	}
	/// <summary>
	/// Computes a vertex where two edges meet. x and y are found independently: each pass sorts
	/// both edges by one ordering, then blends the two innermost endpoints. If the edges do not
	/// overlap along that axis, the midpoint of the gap is used.
	/// </summary>
	public static void ComputeInterpolatedVertex(FaceRing org1, FaceRing dst1, FaceRing org2, FaceRing dst2, FaceRing result) {
		if (!IsOrderedBefore(org1, dst1)) {
			Swap(ref org1, ref dst1);
		}
		if (!IsOrderedBefore(org2, dst2)) {
			Swap(ref org2, ref dst2);
		}
		// After this swap org1 is the smallest of the four endpoints, so org2 and dst1 bound the
		// overlapping span.
		if (!IsOrderedBefore(org1, org2)) {
			Swap(ref org1, ref org2);
			Swap(ref dst1, ref dst2);
		}
		float firstWeight;
		float secondWeight;
		if (!IsOrderedBefore(org2, dst1)) {
			result.fco = (org2.fco + dst1.fco) / 2f;
		} else if (IsOrderedBefore(dst1, dst2)) {
			firstWeight = InterpolateY(org1, org2, dst1);
			secondWeight = InterpolateY(org2, dst1, dst2);
			// The weights are negated together to keep their sum non-negative; BlendValues clamps
			// negative weights to zero, so a fully negated pair would collapse to the midpoint.
			if (firstWeight + secondWeight < 0f) {
				firstWeight = -firstWeight;
				secondWeight = -secondWeight;
			}
			result.fco = BlendValues(firstWeight, org2.fco, secondWeight, dst1.fco);
		} else {
			firstWeight = SignedWeightSumX(org1, org2, dst1);
			secondWeight = -SignedWeightSumX(org1, dst2, dst1);
			if (firstWeight + secondWeight < 0f) {
				firstWeight = -firstWeight;
				secondWeight = -secondWeight;
			}
			result.fco = BlendValues(firstWeight, org2.fco, secondWeight, dst2.fco);
		}
		if (!IsOrderedBeforeByY(org1, dst1)) {
			Swap(ref org1, ref dst1);
		}
		if (!IsOrderedBeforeByY(org2, dst2)) {
			Swap(ref org2, ref dst2);
		}
		if (!IsOrderedBeforeByY(org1, org2)) {
			Swap(ref org1, ref org2);
			Swap(ref dst1, ref dst2);
		}
		if (!IsOrderedBeforeByY(org2, dst1)) {
			result.fcp = (org2.fcp + dst1.fcp) / 2f;
			return;
		}
		float thirdWeight;
		float fourthWeight;
		if (IsOrderedBeforeByY(dst1, dst2)) {
			thirdWeight = InterpolateX(org1, org2, dst1);
			fourthWeight = InterpolateX(org2, dst1, dst2);
			if (thirdWeight + fourthWeight < 0f) {
				thirdWeight = -thirdWeight;
				fourthWeight = -fourthWeight;
			}
			result.fcp = BlendValues(thirdWeight, org2.fcp, fourthWeight, dst1.fcp);
			return;
		}
		float fifthWeight = SignedWeightSumY(org1, org2, dst1);
		float sixthWeight = -SignedWeightSumY(org1, dst2, dst1);
		if (fifthWeight + sixthWeight < 0f) {
			fifthWeight = -fifthWeight;
			sixthWeight = -sixthWeight;
		}
		result.fcp = BlendValues(fifthWeight, org2.fcp, sixthWeight, dst2.fcp);
	}
}
internal sealed class PolygonGeometry {
	public static double Determinant2x2(double a, double b, double c, double d) {
		return a * d - b * c;
	}
	private static bool IsCounterClockwise(Point2D2 a, Point2D2 b, Point2D2 c) {
		return (c.Y - a.Y) * (b.X - a.X) > (b.Y - a.Y) * (c.X - a.X);
	}
	public static bool SegmentsCross(Point2D2 a, Point2D2 b, Point2D2 c, Point2D2 d) {
		// Strict test: endpoints exactly on the other segment count as on one side, so touching
		// segments are not reported as crossing.
		if (IsCounterClockwise(a, c, d) == IsCounterClockwise(b, c, d)) {
			return false;
		}
		return !(IsCounterClockwise(a, b, c) == IsCounterClockwise(a, b, d));
	}
	public static Point2D2 IntersectLines(Point2D2 a, Point2D2 b, Point2D2 c, Point2D2 d) {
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
		return new Point2D2(x, y);
	}
	public static Point2D2? TryIntersectSegments(Point2D2 a, Point2D2 b, Point2D2 c, Point2D2 d, double tolerance) {
		Point2D2 first = b - a;
		Point2D2 second = d - c;
		Point2D2 offset = c - a;
		double firstCross = offset.Dot(new Point2D2(-first.Y, first.X));
		double secondCross = offset.Dot(new Point2D2(-second.Y, second.X));
		double denominator = first.Dot(new Point2D2(-second.Y, second.X));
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
	public static double BoundingDistance(Point2D2 point, Point2D2 min, Point2D2 max) {
		double dx = Math.Max(0.0, Math.Max(min.X - point.X, point.X - max.X));
		double dy = Math.Max(0.0, Math.Max(min.Y - point.Y, point.Y - max.Y));
		return Math.Sqrt(dx * dx + dy * dy);
	}
	/// <summary>
	/// Returns 1 if every point is inside, -1 if every point is outside, and 0 for mixed cases, for
	/// a path crossing a ring edge, or for an empty point list. A rule of 1 selects even-odd; any
	/// other value selects non-zero winding.
	/// </summary>
	public static int ClassifyContainment(List<Point2D2> points, List<List<Point2D2>> rings, int rule) {
		if (rule == 1) {
			return ClassifyEvenOdd(points, rings);
		}
		return ClassifyNonZeroWinding(points, rings);
	}
	public static int ClassifyEvenOdd(List<Point2D2> points, List<List<Point2D2>> rings) {
		// The ray endpoint far away acts as infinity; points beyond it are not handled.
		Point2D2 far = new Point2D2(1E+30, 1E+30);
		bool inside = false;
		bool outside = false;
		for (int i = 0; i < points.Count; i++) {
			int crossings = 0;
			for (int r = 0; r < rings.Count; r++) {
				for (int k = 0; k < rings[r].Count; k++) {
					if (SegmentsCross(rings[r][k % rings[r].Count], rings[r][(k + 1) % rings[r].Count], points[i], far)) {
						crossings++;
					}
				}
			}
			if (crossings % 2 == 0) {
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
	public static int ClassifyNonZeroWinding(List<Point2D2> points, List<List<Point2D2>> rings) {
		Point2D2 far = new Point2D2(1E+30, 1E+30);
		bool inside = false;
		bool outside = false;
		for (int i = 0; i < points.Count; i++) {
			int winding = 0;
			for (int r = 0; r < rings.Count; r++) {
				for (int k = 0; k < rings[r].Count; k++) {
					if (SegmentsCross(rings[r][k % rings[r].Count], rings[r][(k + 1) % rings[r].Count], points[i], far)) {
						if (IsCounterClockwise(points[i], rings[r][k % rings[r].Count], rings[r][(k + 1) % rings[r].Count])) {
							winding--;
						} else {
							winding++;
						}
					}
				}
			}
			if (winding == 0) {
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
	public static bool HasPositiveArea(List<Point2D2> points) {
		// True when the signed area is negative, i.e. for clockwise order under the usual y-up
		// convention.
		return SignedArea(points) < 0.0;
	}
	public static double SignedArea(List<Point2D2> points) {
		double sum = 0.0;
		int i = 0;
		while (i < points.Count) {
			sum += points[(i + 1) % points.Count].X * points[i].Y - points[i].X * points[(i + 1) % points.Count].Y;
			i++;
		}
		return 0.5 * sum;
	}
	public static Point2D2? IntersectSegments(Point2D2 a, Point2D2 b, Point2D2 c, Point2D2 d) {
		Point2D2? factors = SolveIntersection(a, b, c, d);
		if (!factors.HasValue) {
			return null;
		}
		return new Point2D2(a.X + factors.Value.X * (b.X - a.X), a.Y + factors.Value.X * (b.Y - a.Y));
	}
	public static Point2D2? SolveIntersection(Point2D2 a, Point2D2 b, Point2D2 c, Point2D2 d) {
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
		return new Point2D2(firstFactor, secondFactor);
	}
	public static double PointSegmentDistance(Point2D2 start, Point2D2 end, Point2D2 point) {
		Point2D2 direction = end - start;
		Point2D2 fromStart = point - start;
		// Past the start the nearest point is the start itself; past the end it is the end. A
		// zero-length segment takes the first branch only if the dot is negative, otherwise it
		// reaches a normalized zero vector.
		if (direction.Dot(fromStart) < 0.0) {
			return fromStart.Length();
		}
		Point2D2 fromEnd = point - end;
		if (direction.Dot(fromEnd) > 0.0) {
			return fromEnd.Length();
		}
		Point2D2 normal = new Point2D2(0.0 - direction.Y, direction.X);
		normal.Normalize();
		return Math.Abs(normal.Dot(fromStart));
	}
	public static double SignedLineDistance(Point2D2 start, Point2D2 end, Point2D2 point) {
		Point2D2 direction = end - start;
		direction.Normalize();
		Point2D2 fromStart = point - start;
		Point2D2 normal = new Point2D2(0.0 - direction.Y, direction.X);
		normal.Normalize();
		return normal.Dot(fromStart);
	}
	public static bool IsInsideAnyRing(Point2D2 point, List<List<Point2D2>> rings, bool requireAll) {
		// With requireAll, the result starts true and an empty list returns true; without it, the
		// result starts false.
		bool result = requireAll;
		foreach (List<Point2D2> ring in rings) {
			if (requireAll) {
				result &= IsInsideByCrossing(point, ring);
			} else {
				result |= IsInsideByCrossing(point, ring);
			}
		}
		return result;
	}
	public static double OrientationCross(Point2D2 a, Point2D2 b, Point2D2 c) {
		return (b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y);
	}
	/// <summary>
	/// Standard crossing-count winding number: upward edges with the point on their left add one,
	/// downward edges with it on their right subtract one.
	/// </summary>
	public static int ComputeWindingNumber(Point2D2 point, List<Point2D2> ring) {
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
	public static bool IsInsideWinding(Point2D2 point, List<Point2D2> ring) {
		return ComputeWindingNumber(point, ring) != 0;
	}
	public static bool IsInsideByCrossing(Point2D2 point, List<Point2D2> ring) {
		int crossings = 0;
		for (int i = 1; i <= ring.Count; i++) {
			if (ring[i - 1].Y > point.Y != ring[i % ring.Count].Y > point.Y) {
				// An edge wholly to the right of the point always crosses the rightward ray, so
				// the intersection is not computed.
				if (ring[i - 1].X > point.X && ring[i % ring.Count].X > point.X) {
					crossings++;
					continue;
				}
				if (ring[i - 1].X > point.X != ring[i % ring.Count].X > point.X && IntersectLines(ring[i - 1], ring[i % ring.Count], new Point2D2(point.X, point.Y), new Point2D2(point.X + 1.0, point.Y)).X > point.X) {
					crossings++;
				}
			}
		}
		if (crossings % 2 != 0) {
			return true;
		}
		return false;
	}
	public static void RemoveClosePoints(List<Point2D2> points, double tolerance) {
		// Walking backwards keeps unvisited indices valid after RemoveAt. At i = Count - 1 the
		// comparison wraps to index 0, so the first point may be dropped.
		for (int i = points.Count - 1; i >= 0; i--) {
			if (points[i].DistanceTo(points[(i + 1) % points.Count]) < tolerance) {
				points.RemoveAt((i + 1) % points.Count);
			}
		}
	}
	public static void RemoveCollinearPoints(List<Point2D2> points, double tolerance) {
		for (int i = points.Count - 1; i >= 0; i--) {
			Point2D2 previous = points[i];
			Point2D2 current = points[(i + 1) % points.Count];
			Point2D2 next = points[(i + 2) % points.Count];
			Point2D2 incoming = current - previous;
			Point2D2 outgoing = next - current;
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
internal static class DateExtensions {
	public static long ToUnixSeconds(this DateTimeOffset value) {
		// 62135596800 is the number of seconds from 0001-01-01 (tick zero) to 1970-01-01 UTC;
		// integer division truncates sub-second ticks, so pre-1970 values round toward zero rather
		// than down.
		return value.UtcDateTime.Ticks / 10000000 - 62135596800L;
	}
	public static int GetIso8601WeekOfYear(this DateTime date) {
		DayOfWeek dayOfWeek = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(date);
		// Monday to Wednesday are moved forward to Thursday or later in the same ISO week, so the
		// FirstFourDayWeek rule returns the ISO number; without this, e.g. Monday 31 Dec 2007
		// would report week 53 instead of week 1.
		if (dayOfWeek >= DayOfWeek.Monday && dayOfWeek <= DayOfWeek.Wednesday) {
			date = date.AddDays(3.0);
		}
		return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
	}
	public static DateTime AddWeeksSameDay(this DateTime date, int weeks) {
		int num = ((weeks > 0) ? 1 : (-1));
		DateTime result = date;
		int num2 = date.GetIso8601WeekOfYear();
		int num3 = 0;
		// Steps one day at a time and counts a week only when the ISO week number changes. With
		// weeks == 0 the loop is skipped; the sign is taken as -1 for zero, but it is unused then.
		while (num3 != weeks) {
			result = result.AddDays(num);
			int num4 = result.GetIso8601WeekOfYear();
			if (num4 != num2) {
				num2 = num4;
				num3 += num;
			}
		}
		// Walks on toward the original weekday, stopping before the step that would leave the
		// reached ISO week, so the result stays in the target week even if that weekday cannot be
		// reached within it.
		while (result.DayOfWeek != date.DayOfWeek) {
			DateTime dateTime = result.AddDays(num);
			if (dateTime.GetIso8601WeekOfYear() != num2) {
				break;
			}
			result = dateTime;
		}
		return result;
	}
	public static DateTime GetPreviousDayOfWeek(this DateTime date, DayOfWeek dayOfWeek) {
		DateTime result;
		// Returns the date itself when it already falls on dayOfWeek; otherwise goes back at most
		// six days.
		for (result = date; result.DayOfWeek != dayOfWeek; result = result.AddDays(-1.0)) {
		}
		return result;
	}
}
