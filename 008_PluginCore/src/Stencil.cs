/*
 * Computes the Minkowski sum of a pattern polygon along a path with Clipper2, or the same with the
 * pattern subtracted. Combine places a translated copy of the pattern at each path vertex. For
 * each path edge and each pattern edge, it builds a quadrilateral joining the two copies, with
 * positive orientation. Sum and Difference union these quads with NonZero fill. The scaled
 * variants multiply double coordinates by 10^decimals to work in integers, then scale the union
 * back.
 */
using System;
using Clipper2Lib;

[Nullable(0), NullableContext(1)]
internal sealed class Stencil
{
    private static Paths64 Combine(Path64 pattern, Path64 path, bool add, bool closed)
    {
        // Open paths start edges at vertex 1, so n vertices give n-1 edges; closed paths also join
        // the last vertex to the first, giving n edges.
        int start = closed ? 0 : 1;
        int patternCount = pattern.Count;
        int pathCount = path.Count;
        Paths64 shifted = new Paths64(pathCount);
        foreach (Point64 current in path)
        {
            Path64 vertices = new Path64(patternCount);
            if (add)
            {
                foreach (Point64 offset in pattern)
                {
                    vertices.Add(current + offset);
                }
            }
            else
            {
                foreach (Point64 offset in pattern)
                {
                    vertices.Add(current - offset);
                }
            }
            shifted.Add(vertices);
        }
        Paths64 result = new Paths64((pathCount - start) * patternCount);
        // For a closed path the first edge runs from the last vertex back to vertex 0.
        int previous = closed ? (pathCount - 1) : 0;
        // Starting at the last pattern corner makes the first quad use the pattern's closing edge,
        // so every pattern edge is covered.
        int previousCorner = patternCount - 1;
        for (int i = start; i < pathCount; i++)
        {
            for (int corner = 0; corner < patternCount; corner++)
            {
                Path64 item = new Path64(4) { shifted[previous][previousCorner], shifted[i][previousCorner], shifted[i][corner], shifted[previous][corner] };
                // Reversing negatively oriented quads gives all quads the same winding, so the
                // NonZero union fills them instead of letting them cancel.
                if (!Clipper.IsPositive(item))
                {
                    result.Add(Clipper.ReversePath(item));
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

    public static Paths64 Sum(Path64 pattern, Path64 path, bool closed)
    {
        return Clipper.Union(Combine(pattern, path, true, closed), FillRule.NonZero);
    }

    public static PathsD SumScaled(PathD pattern, PathD path, bool closed, int decimals)
    {
        // With decimals 2 the scale is 100, so 1.234 becomes 123 in integer space and 1.23 after
        // dividing back.
        double scale = Math.Pow(10.0, decimals);
        return Clipper.ScalePathsD(Clipper.Union(Combine(Clipper.ScalePath64(pattern, scale), Clipper.ScalePath64(path, scale), true, closed), FillRule.NonZero), 1.0 / scale);
    }

    public static Paths64 Difference(Path64 pattern, Path64 path, bool closed)
    {
        return Clipper.Union(Combine(pattern, path, false, closed), FillRule.NonZero);
    }

    public static PathsD DifferenceScaled(PathD pattern, PathD path, bool closed, int decimals)
    {
        double scale = Math.Pow(10.0, decimals);
        return Clipper.ScalePathsD(Clipper.Union(Combine(Clipper.ScalePath64(pattern, scale), Clipper.ScalePath64(path, scale), false, closed), FillRule.NonZero), 1.0 / scale);
    }
}
