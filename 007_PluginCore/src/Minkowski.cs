/*
 * Computes Minkowski sums and differences of a pattern polygon along a path. BuildQuads copies the
 * pattern to every path point, then joins each pair of consecutive copies into quadrilaterals, one
 * per pattern edge, each turned to positive orientation. The union of these quads under the
 * non-zero rule is the result. The Scaled variants multiply decimal coordinates by 10 to the power
 * decimalPlaces and divide the result by the same factor.
 */
using System;

internal sealed class Minkowski
{
	private static FormattedList BuildQuads(Item pattern, Item path, bool isSum, bool isClosed)
	{
		// A closed path also joins its last point back to its first. A closed path of 4 points
		// with a 3-point pattern gives 4 × 3 = 12 quads, and an open one gives 3 × 3 = 9.
		int delta = isClosed ? 0 : 1;
		int patternLength = pattern.Count;
		int pathLength = path.Count;

		FormattedList translated = new FormattedList(pathLength);
		foreach (RoundedPoint pathPoint in path)
		{
			Item shifted = new Item(patternLength);
			if (isSum)
			{
				foreach (RoundedPoint patternPoint in pattern)
				{
					shifted.Add(pathPoint + patternPoint);
				}
			}
			else
			{
				foreach (RoundedPoint patternPoint in pattern)
				{
					shifted.Add(pathPoint - patternPoint);
				}
			}
			translated.Add(shifted);
		}

		FormattedList result = new FormattedList((pathLength - delta) * patternLength);
		int previousRow = isClosed ? pathLength - 1 : 0;
		// Starts at the last pattern vertex so the first quad of each row covers the closing
		// pattern edge; after each inner loop it is back at patternLength - 1.
		int previousColumn = patternLength - 1;
		for (int row = delta; row < pathLength; row++)
		{
			for (int column = 0; column < patternLength; column++)
			{
				Item quad = new Item(4)
				{
					translated[previousRow][previousColumn],
					translated[row][previousColumn],
					translated[row][column],
					translated[previousRow][column]
				};
				if (!PolygonOps.IsPositive(quad))
				{
					result.Add(PolygonOps.ReversePath(quad));
				}
				else
				{
					result.Add(quad);
				}
				previousColumn = column;
			}
			previousRow = row;
		}
		return result;
	}

	public static FormattedList MinkowskiSum(Item pattern, Item path, bool isClosed)
	{
		return PolygonOps.Union(BuildQuads(pattern, path, true, isClosed), PolygonFillMode.NonZero);
	}

	public static DecimalPolygonSet MinkowskiSumScaled(DecimalPointList pattern, DecimalPointList path, bool isClosed, int decimalPlaces)
	{
		double scale = Math.Pow(10d, decimalPlaces);
		FormattedList quads = BuildQuads(PolygonOps.ScalePath(pattern, scale), PolygonOps.ScalePath(path, scale), true, isClosed);
		return PolygonOps.ScalePaths(PolygonOps.Union(quads, PolygonFillMode.NonZero), 1d / scale);
	}

	public static FormattedList MinkowskiDifference(Item pattern, Item path, bool isClosed)
	{
		return PolygonOps.Union(BuildQuads(pattern, path, false, isClosed), PolygonFillMode.NonZero);
	}

	public static DecimalPolygonSet MinkowskiDifferenceScaled(DecimalPointList pattern, DecimalPointList path, bool isClosed, int decimalPlaces)
	{
		double scale = Math.Pow(10d, decimalPlaces);
		FormattedList quads = BuildQuads(PolygonOps.ScalePath(pattern, scale), PolygonOps.ScalePath(path, scale), false, isClosed);
		return PolygonOps.ScalePaths(PolygonOps.Union(quads, PolygonFillMode.NonZero), 1d / scale);
	}
}
