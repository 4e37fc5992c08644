/*
 * Holds planar loops, copied from Vector2D2 points, as DoublePoint collections in _polygons, and
 * runs Boolean operations, offsetting and simplification on them through wv and aub. Each
 * constructor ends by recording the largest absolute coordinate. That value caps the decimal
 * precision every operation passes on. Each result comes back wrapped by the private constructor
 * as a new PolygonSet, so the receiver is left unchanged. GetLoop and ToNestedLists convert loops
 * back into Vector2D2 form.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

sealed class PolygonSet
{
    /// <summary>
    /// Despite its name, holds the largest absolute X or Y over all loops, with a floor of 1E-09;
    /// it is recomputed by UpdateCoordinateScale after construction.
    /// </summary>
    private double _simplificationEpsilon;
    private qj _polygons = new qj(0);

    /// <summary>
    /// Stores the given collection itself rather than a copy, replacing the empty initializer
    /// value.
    /// </summary>
    private PolygonSet(qj geometry2d)
    {
        _polygons = geometry2d;
        UpdateCoordinateScale();
    }
    public PolygonSet(bo area)
    {
        xk vertices;
        // Each area contributes one loop, sized up front from its point count, with points kept in
        // their input order.
        _polygons.Add(vertices = new xk(area.boy().Count));
        foreach (Vector2D2 point in area.boy())
            vertices.Add(new DoublePoint(point.X, point.Y));
        UpdateCoordinateScale();
    }
    public PolygonSet(List<bo> areas)
    {
        xk vertices;
        foreach (bo area in areas)
        {
            _polygons.Add(vertices = new xk(area.boy().Count));
            foreach (Vector2D2 point in area.boy())
                vertices.Add(new DoublePoint(point.X, point.Y));
        }
        UpdateCoordinateScale();
    }
    public PolygonSet(List<Vector2D2> contour)
    {
        xk vertices;
        _polygons.Add(vertices = new xk(contour.Count));
        foreach (Vector2D2 point in contour)
            vertices.Add(new DoublePoint(point.X, point.Y));
        UpdateCoordinateScale();
    }
    public PolygonSet(List<List<Vector2D2>> contour)
    {
        xk vertices;
        foreach (List<Vector2D2> contourPoints in contour)
        {
            _polygons.Add(vertices = new xk(contourPoints.Count));
            foreach (Vector2D2 point in contourPoints)
                vertices.Add(new DoublePoint(point.X, point.Y));
        }
        UpdateCoordinateScale();
    }
    /// <summary>
    /// Counts loops, including any with fewer than three points.
    /// </summary>
    public int LoopCount() => _polygons.Count<xk>();
    private void UpdateCoordinateScale()
    {
        // The 1E-09 floor keeps the later 1E+12 division finite when every coordinate is zero or
        // there are no loops.
        _simplificationEpsilon = 1E-09;
        foreach (xk polygon in _polygons)
        {
            foreach (DoublePoint point in polygon)
            {
                _simplificationEpsilon = Math.Max(_simplificationEpsilon, Math.Abs(point.ihq));
                _simplificationEpsilon = Math.Max(_simplificationEpsilon, Math.Abs(point.ihr));
            }
        }
    }
    /// <summary>
    /// Returns null when polygonNo is at or past the loop count, or when the loop has fewer than
    /// three points and cannot bound an area.
    /// </summary>
    public bo GetLoop(int polygonNo)
    {
        if (_polygons.Count <= polygonNo || _polygons[polygonNo].Count < 3)
            return null;
        bo boundary = new bo();
        foreach (DoublePoint point in _polygons[polygonNo])
            boundary.bpf(new Vector2D2(point.ihq, point.ihr));
        return boundary;
    }
    /// <summary>
    /// Keeps every loop, even degenerate ones, so the outer index matches the loop index used by
    /// GetLoop.
    /// </summary>
    public List<List<Vector2D2>> ToNestedLists()
    {
        List<List<Vector2D2>> result = new List<List<Vector2D2>>();
        for (int index1 = 0; index1 < _polygons.Count<xk>(); ++index1)
        {
            result.Add(new List<Vector2D2>());
            for (int index2 = 0; index2 < _polygons[index1].Count<DoublePoint>(); ++index2)
                result[index1].Add(new Vector2D2(_polygons[index1][index2].ihq, _polygons[index1][index2].ihr));
        }
        return result;
    }
    /// <summary>
    /// Only 2 selects NonZero; 0, 1 and every other value select EvenOdd.
    /// </summary>
    private static aqw MapBooleanOpTypeToGeometry2dUnion(int boolOp)
    {
        switch (boolOp)
        {
            case 0:
                return aqw.EvenOdd;
            case 1:
                return aqw.EvenOdd;
            case 2:
                return aqw.NonZero;
            default:
                return aqw.EvenOdd;
        }
    }
    /// <summary>
    /// Caps the requested power so that the largest coordinate times 10^p stays at or below 1E+12.
    /// For example, a largest coordinate of 500 gives floor(log10(2E+9)) = 9, so a request of 10
    /// becomes 9.
    /// </summary>
    private static int GetEffectivePrecisionPowerOfTen(PolygonSet geo, int precisionPowerOfTen) => Math.Min(precisionPowerOfTen, (int)Math.Floor(Math.Log10(1E+12 / geo._simplificationEpsilon)));
    private static int GetEffectivePrecisionPowerOfTen(
      PolygonSet geo1,
      PolygonSet geo2,
      int precisionPowerOfTen)
    {
        // With two operands, the larger extent decides the cap, so both sets share one precision.
        double num = Math.Max(geo1._simplificationEpsilon, geo2._simplificationEpsilon);
        return Math.Min(precisionPowerOfTen, (int)Math.Floor(Math.Log10(1E+12 / num)));
    }
    public PolygonSet Union(
      PolygonSet other,
      int booleanOp,
      bool swapDifference,
      int precisionPowerOfTen)
    {
        return BooleanOp(other, alt.Union, booleanOp, swapDifference, precisionPowerOfTen);
    }
    public PolygonSet SymmetricDifference(
      PolygonSet other,
      int booleanOp,
      bool swapDifference,
      int precisionPowerOfTen)
    {
        return BooleanOp(other, alt.Xor, booleanOp, swapDifference, precisionPowerOfTen);
    }
    public PolygonSet Subtract(
      PolygonSet other,
      int booleanOp,
      bool swapDifference,
      int precisionPowerOfTen)
    {
        return BooleanOp(other, alt.Difference, booleanOp, swapDifference, precisionPowerOfTen);
    }
    private PolygonSet BooleanOp(
      PolygonSet other,
      alt clipType,
      int booleanOp,
      bool swapDifference,
      int precisionPowerOfTen)
    {
        qj differenceFirsts = new qj(0);
        qj differenceSeconds = new qj(0);
        // Both operands must use the same context precision, so the cap is taken over both sets
        // before the context is built.
        precisionPowerOfTen = GetEffectivePrecisionPowerOfTen(this, other, precisionPowerOfTen);
        wv geometry2dContext = new wv(precisionPowerOfTen);
        // The argument is loaded as Subject, carrying swapDifference, and this set as Clip, so
        // operand order matters for Difference.
        geometry2dContext.fzu(other._polygons, dz.Subject, swapDifference);
        geometry2dContext.fzu(_polygons, dz.Clip, false);
        geometry2dContext.fzy(clipType, MapBooleanOpTypeToGeometry2dUnion(booleanOp), differenceFirsts, differenceSeconds);
        // swapDifference chooses the second output collection instead of the first.
        return swapDifference ? new PolygonSet(differenceSeconds) : new PolygonSet(differenceFirsts);
    }
    public PolygonSet Inflate(double delta, int precisionPowerOfTen)
    {
        precisionPowerOfTen = GetEffectivePrecisionPowerOfTen(this, precisionPowerOfTen);
        // Offsets every loop by delta with Miter joins as closed polygons; a negative delta is
        // passed through unchanged.
        return new PolygonSet(aub.liv(_polygons, delta, pj.Miter, un.ClosedPolygon, 2.0, precisionPowerOfTen));
    }
    public PolygonSet Simplify(int precisionPowerOfTen)
    {
        precisionPowerOfTen = GetEffectivePrecisionPowerOfTen(this, precisionPowerOfTen);
        qj geometry2d = _polygons;
        int count;
        // Repeats a clip-free Difference pass with NonZero filling until the loop count stops
        // changing or reaches one. For example, 3 loops becoming 2 and then 2 again stops after
        // the third pass.
        do
        {
            count = geometry2d.Count;
            wv geometry2dContext = new wv(precisionPowerOfTen);
            geometry2dContext.fzu(geometry2d, dz.Subject, false);
            qj outputContours = new qj(0);
            geometry2dContext.fzy(alt.Difference, aqw.NonZero, outputContours);
            geometry2d = outputContours;
        }
        while (geometry2d.Count != count && geometry2d.Count != 1);
        return new PolygonSet(geometry2d);
    }
}
