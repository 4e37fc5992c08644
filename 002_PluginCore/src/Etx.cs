/*
 * Geometric predicates and interpolation over FaceRing points, whose fco and fcp fields serve as
 * the two coordinates. Each point predicate orders points lexicographically, by fco then fcp or by
 * fcp then fco. ComputeInterpolatedVertex combines these orderings with the distance helpers and
 * BlendValues to place a crossing point of two segments, working out each coordinate in a separate
 * pass. TestCategory classifies an integer against a ComparisonKind and throws on any other kind.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal static class VertexGeometry {
	public static bool TestCategory(ComparisonKind kind, int value) {
		switch (kind) {
		case ComparisonKind.Odd:
			// Masking the low bit also reports negative odd values as odd, e.g. -3 & 1 is 1.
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
	public static bool IsCounterClockwise(FaceRing a, FaceRing b, FaceRing c) {
		// This is twice the signed triangle area, so collinear points also return true.
		return a.fco * (b.fcp - c.fcp) + b.fco * (c.fcp - a.fcp) + c.fco * (a.fcp - b.fcp) >= 0f;
	}
	public static bool IsSamePoint(FaceRing a, FaceRing b) {
		if (a.fco != b.fco) {
			return false;
		}
		return a.fcp == b.fcp;
	}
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
	/// Returns how far b.fcp lies from the a–c segment at b's fco. It interpolates from the nearer
	/// end, and returns 0 when a and c share an fco.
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
	/// Equals InterpolateY times (gapLeft + gapRight), so it has the same sign but needs no
	/// division.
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
	/// <summary>
	/// Adds source.fdb into target.fdb and source.fcv.fdb into target.fcv.fdb.
	/// </summary>
	public static void AccumulateWeight(Edge target, Edge source) {
		target.fdb += source.fdb;
		target.fcv.fdb += source.fcv.fdb;
	}
	/// <summary>
	/// Negative weights are clamped to zero. Each value is pulled toward the other by its own
	/// weight. For example, (1, 0, 3, 4) gives 0 + 4·(1/4) = 1. If both weights are zero, it
	/// returns the midpoint.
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
	/// Computes fco and fcp in separate passes, each with its own sort order. The swaps reassign
	/// only local parameters, so the caller's arguments keep their order.
	/// </summary>
	public static void ComputeInterpolatedVertex(FaceRing org1, FaceRing dst1, FaceRing org2, FaceRing dst2, FaceRing result) {
		if (!IsOrderedBefore(org1, dst1)) {
			Swap(ref org1, ref dst1);
		}
		if (!IsOrderedBefore(org2, dst2)) {
			Swap(ref org2, ref dst2);
		}
		// After this step, org1 comes first and each edge runs from org to dst.
		if (!IsOrderedBefore(org1, org2)) {
			Swap(ref org1, ref org2);
			Swap(ref dst1, ref dst2);
		}
		float firstWeight;
		float secondWeight;
		// The spans do not overlap, so the coordinate falls midway between the gap's ends.
		if (!IsOrderedBefore(org2, dst1)) {
			result.fco = (org2.fco + dst1.fco) / 2f;
		} else if (IsOrderedBefore(dst1, dst2)) {
			firstWeight = InterpolateY(org1, org2, dst1);
			secondWeight = InterpolateY(org2, dst1, dst2);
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
		// Repeats the same case analysis under fcp-first ordering to get result.fcp.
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
