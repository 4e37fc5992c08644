using System;

[Layer(0), Channel(1)]
internal sealed class Stencil
{
    /// <summary>
    /// Places one copy of the pattern at every path point and joins neighbouring copies with a
    /// four-point cell per pattern edge.
    /// </summary>
    private static CellList Combine(Sample pattern, Sample path, bool add, bool closed)
    {
        // An open path starts pairing at its second point; a closed path also pairs its last and
        // first points. Four path points and three corners give 12 cells closed, 9 open.
        int start = closed ? 0 : 1;
        int patternCount = pattern.Count;
        int pathCount = path.Count;
        CellList shifted = new CellList(pathCount);
        foreach (Point3D current in path)
        {
            Sample vertices = new Sample(patternCount);
            if (add)
            {
                foreach (Point3D offset in pattern)
                {
                    vertices.Add(current + offset);
                }
            }
            else
            {
                foreach (Point3D offset in pattern)
                {
                    vertices.Add(current - offset);
                }
            }
            shifted.Add(vertices);
        }
        CellList result = new CellList((pathCount - start) * patternCount);
        int previous = closed ? (pathCount - 1) : 0;
        // Starting at the last corner makes the first edge wrap from the last corner to the first.
        int previousCorner = patternCount - 1;
        for (int i = start; i < pathCount; i++)
        {
            for (int corner = 0; corner < patternCount; corner++)
            {
                Sample item = new Sample(4) { shifted[previous][previousCorner], shifted[i][previousCorner], shifted[i][corner], shifted[previous][corner] };
                if (!MathHelper.eif(item))
                {
                    result.Add(MathHelper.eja(item));
                }
                else
                {
                    result.Add(item);
                }
                previousCorner = corner;
            }
            previous = i;
        }
        return result;
    }

    public static CellList Sum(Sample pattern, Sample path, bool closed)
    {
        return MathHelper.ehv(Combine(pattern, path, true, closed), Order.NonZero);
    }

    public static ScaledSeries SumScaled(Series pattern, Series path, bool closed, int decimals)
    {
        // Coordinates are multiplied by 10^decimals before combining and by the inverse after;
        // decimals 2 means 100, then 0.01.
        double num = Math.Pow(10.0, decimals);
        return MathHelper.eit(MathHelper.ehv(Combine(MathHelper.eiq(pattern, num), MathHelper.eiq(path, num), true, closed), Order.NonZero), 1.0 / num);
    }

    public static CellList Difference(Sample pattern, Sample path, bool closed)
    {
        return MathHelper.ehv(Combine(pattern, path, false, closed), Order.NonZero);
    }

    public static ScaledSeries DifferenceScaled(Series pattern, Series path, bool closed, int decimals)
    {
        double num = Math.Pow(10.0, decimals);
        return MathHelper.eit(MathHelper.ehv(Combine(MathHelper.eiq(pattern, num), MathHelper.eiq(path, num), false, closed), Order.NonZero), 1.0 / num);
    }
}
