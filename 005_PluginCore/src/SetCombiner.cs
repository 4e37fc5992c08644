/*
 * Builds Minkowski sums and differences of a pattern polygon moved along a path. Every path point
 * is offset by every pattern point, and quadrilaterals joining neighbouring offsets are collected.
 * The non-zero union of these quadrilaterals gives the result. The rounded variants first multiply
 * double coordinates by 10^decimals to get integer work, then scale the union back.
 */
using System;

internal sealed class SetCombiner
{
   private static BuildingLogList CombineQuads(ItemCollection pattern, ItemCollection path, bool add, bool closed)
   {
      // An open path's first point has no predecessor, so its quads start at the second row. A
      // closed path starts at row 0 and pairs it with the last row.
      int start = closed ? 0 : 1;
      int patternCount = pattern.Count;
      int pathCount = path.Count;
      BuildingLogList rows = new BuildingLogList(pathCount);
      foreach (CacheValue pathPoint in path)
      {
         ItemCollection row = new ItemCollection(patternCount);
         if (add)
         {
            foreach (CacheValue patternPoint in pattern)
            {
               row.Add(pathPoint + patternPoint);
            }
         }
         else
         {
            foreach (CacheValue patternPoint in pattern)
            {
               row.Add(pathPoint - patternPoint);
            }
         }
         rows.Add(row);
      }

      // Example: a closed path of 4 points with a 3-point pattern gives 4 * 3 = 12 quads, and the
      // same path open gives 3 * 3 = 9.
      BuildingLogList quads = new BuildingLogList((pathCount - start) * patternCount);
      int previousRow = closed ? pathCount - 1 : 0;
      // Each row starts at the last column, so its first cell wraps around to join the pattern's
      // last and first points.
      int previousColumn = patternCount - 1;
      for (int i = start; i < pathCount; i++)
      {
         for (int j = 0; j < patternCount; j++)
         {
            ItemCollection quad = new ItemCollection(4);
            // The corners run from previous row and previous column, to current row and previous
            // column, to current row and current column, to previous row and current column.
            // Together they form one cell between two consecutive offsets of one pattern edge.
            quad.Add(rows[previousRow][previousColumn]);
            quad.Add(rows[i][previousColumn]);
            quad.Add(rows[i][j]);
            quad.Add(rows[previousRow][j]);
            // Cells that fail the positive-orientation test are added reversed, so the cells are
            // wound the same way before the union.
            if (!GeometryHelpers.IsPositiveOrientation(quad))
            {
               quads.Add(GeometryHelpers.Reverse(quad));
            }
            else
            {
               quads.Add(quad);
            }
            previousColumn = j;
         }
         previousRow = i;
      }
      return quads;
   }

   public static BuildingLogList ComputeSums(ItemCollection pattern, ItemCollection path, bool closed)
   {
      return GeometryHelpers.Union(CombineQuads(pattern, path, true, closed), RoundMode.NonZero);
   }

   public static RoundedSet ComputeRoundedSums(LineCollection pattern, LineCollection path, bool closed, int decimals)
   {
      // For example, decimals 2 gives a scale of 100 and an unscale factor of 0.01, so results
      // keep two decimal places.
      double scale = Math.Pow(10d, decimals);
      return GeometryHelpers.Unscale(GeometryHelpers.Union(CombineQuads(GeometryHelpers.Scale(pattern, scale), GeometryHelpers.Scale(path, scale), true, closed), RoundMode.NonZero), 1d / scale);
   }

   public static BuildingLogList ComputeDifferences(ItemCollection pattern, ItemCollection path, bool closed)
   {
      return GeometryHelpers.Union(CombineQuads(pattern, path, false, closed), RoundMode.NonZero);
   }

   public static RoundedSet ComputeRoundedDifferences(LineCollection pattern, LineCollection path, bool closed, int decimals)
   {
      double scale = Math.Pow(10d, decimals);
      return GeometryHelpers.Unscale(GeometryHelpers.Union(CombineQuads(GeometryHelpers.Scale(pattern, scale), GeometryHelpers.Scale(path, scale), false, closed), RoundMode.NonZero), 1d / scale);
   }
}
