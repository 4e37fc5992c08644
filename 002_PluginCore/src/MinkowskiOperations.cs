/*
 * Builds the Minkowski sum or difference of a pattern polygon and a path by placing a copy of the
 * pattern at every path point and covering each step between neighbouring copies with
 * quadrilaterals. Combine produces these pieces, and the public methods merge them through
 * ListOps.kee with ClipMode.Union. The overloads that take decimals scale the input and the output
 * around that step.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;

internal sealed class MinkowskiOperations
{
    private static Block Combine(Line2 pattern, Line2 path, bool isSum, bool isClosed)
    {
        // A closed path wraps from its last point back to its first, so it gets pathCount rows of
        // quads, while an open path starts at row 1 and gets one row fewer.
        int step = isClosed ? 0 : 1;
        int count = pattern.Count;
        int pathCount = path.Count;
        Block result = new Block(pathCount);
        foreach (Cell pathPoint in path)
        {
            Line2 shifted = new Line2(count);
            if (isSum)
            {
                foreach (Cell patternPoint in pattern)
                    shifted.Add(pathPoint + patternPoint);
            }
            else
            {
                foreach (Cell patternPoint in pattern)
                    shifted.Add(pathPoint - patternPoint);
            }
            result.Add(shifted);
        }
        Block quads = new Block((pathCount - step) * count);
        int previousRow;
        if (isClosed)
            previousRow = pathCount - 1;
        else
            previousRow = 0;
        // Starting at count - 1 pairs column 0 with the last pattern point, which closes the
        // pattern ring. After each row the inner loop leaves this value at count - 1 again.
        int previousColumn = count - 1;
        int firstRow = step;
        int lastRow = pathCount - 1;
        for (int row = firstRow; row <= lastRow; row++)
        {
            int column = 0;
            for (;;)
            {
                int current = column;
                int lastColumn = count - 1;
                if (current > lastColumn)
                    break;
                Line2 quad = new Line2(4) { result[previousRow][previousColumn], result[row][previousColumn], result[row][column], result[previousRow][column] };
                if (!ListOps.keo(quad))
                    quads.Add(ListOps.kfj(quad));
                else
                    quads.Add(quad);
                previousColumn = column;
                column += 1;
            }
            previousRow = row;
        }
        return quads;
    }

    public static Block Sum(Line2 pattern, Line2 path, bool isClosed)
    {
        return ListOps.kee(Combine(pattern, path, true, isClosed), ClipMode.Union);
    }

    public static TextRunList Sum(FixedCellList pattern, FixedCellList path, bool isClosed, int decimals)
    {
        // For example, decimals 3 gives a scale of 1000 for kez on the inputs and 0.001 for kfc on
        // the result.
        double scale = Math.Pow(10d, decimals);
        Block points = ListOps.kee(Combine(ListOps.kez(pattern, scale), ListOps.kez(path, scale), true, isClosed), ClipMode.Union);
        return ListOps.kfc(points, 1.0 / scale);
    }

    public static Block Difference(Line2 pattern, Line2 path, bool isClosed)
    {
        return ListOps.kee(Combine(pattern, path, false, isClosed), ClipMode.Union);
    }

    public static TextRunList Difference(FixedCellList pattern, FixedCellList path, bool isClosed, int decimals)
    {
        double scale = Math.Pow(10d, decimals);
        Block points = ListOps.kee(Combine(ListOps.kez(pattern, scale), ListOps.kez(path, scale), false, isClosed), ClipMode.Union);
        return ListOps.kfc(points, 1.0 / scale);
    }
}
