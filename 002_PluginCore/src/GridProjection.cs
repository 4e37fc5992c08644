/*
 * Converts points between two coordinate systems and back. Project swaps the input's components,
 * runs the caller's transform, adds a grid correction and the state offset, scales, rotates and
 * optionally swaps axes. Unproject undoes these steps in reverse and passes the transform's two
 * codes in the opposite order. The correction comes from a node grid in context.Source: FindCell
 * locates the cell around the point, and Interpolate blends the values at its four corners.
 * Project reads the backward node table and Unproject reads the forward one.
 */
using System;
using System.Linq;

internal sealed class GridProjection
{
    /// <summary>
    /// Passed to the transform together with context.Tag; Project gives it as the first code and
    /// Unproject as the second.
    /// </summary>
    public static readonly string ProjectionCode = StringResolver.Decode(344097099);

    public static Double2 Project(SnapshotContext context, Double2 point, Func<double[], string, string, double[]> transform)
    {
        // The transform receives the point as (Y, X). The correction on the next line is also
        // looked up at the swapped input point, not at the transformed one.
        double[] transformed = transform(new double[] { point.Y, point.X }, ProjectionCode, context.Tag);
        Double2 projected = new Double2(transformed[0], transformed[1]);
        Double2 correction = GetCorrection(context.Source, new Double2(point.Y, point.X), true);
        // The offset is added before scaling, so it is in pre-scale units: projected (100, 50),
        // zero correction, offset (10, 0) and scale 2 give (220, 100) before rotation.
        Double2 result = (projected + correction + new Double2(context.State.OffsetX, context.State.OffsetY)) * context.State.Scale;
        result = Rotate(context, result);
        result = SwapIfNeeded(context, result);
        return result;
    }

    public static Double2 Unproject(SnapshotContext context, Double2 point, Func<double[], string, string, double[]> transform)
    {
        // Runs the exact reverse of Project: swap, inverse rotation, divide by scale, subtract
        // offset, subtract the forward-table correction, then transform. The result is read as (Y,
        // X) to match Project's input order.
        Double2 local = SwapIfNeeded(context, point);
        local = RotateBack(context, local) * (1d / context.State.Scale) - new Double2(context.State.OffsetX, context.State.OffsetY);
        Double2 correction = GetCorrection(context.Source, local, false);
        Double2 corrected = local - correction;
        double[] transformed = transform(new double[] { corrected.X, corrected.Y }, context.Tag, ProjectionCode);
        return new Double2(transformed[1], transformed[0]);
    }

    /// <summary>
    /// Rotates by State.Rotation radians against the counterclockwise sense: with angle π/2, (1, 0)
    /// becomes (0, -1), and RotateBack turns (0, -1) back into (1, 0).
    /// </summary>
    private static Double2 Rotate(SnapshotContext context, Double2 point)
    {
        double angle = context.State.Rotation;
        double x = point.X * Math.Cos(angle) + point.Y * Math.Sin(angle);
        double y = point.Y * Math.Cos(angle) - point.X * Math.Sin(angle);
        return new Double2(x, y);
    }

    private static Double2 RotateBack(SnapshotContext context, Double2 point)
    {
        double angle = context.State.Rotation;
        double x = point.X * Math.Cos(angle) - point.Y * Math.Sin(angle);
        double y = point.X * Math.Sin(angle) + point.Y * Math.Cos(angle);
        return new Double2(x, y);
    }

    private static Double2 SwapIfNeeded(SnapshotContext context, Double2 point)
    {
        if (context.State.SwapAxes)
            return new Double2(point.Y, point.X);
        else
            return point;
    }

    private static Double2 GetCorrection(PathBuffer grid, Double2 point, bool backward)
    {
        if (grid == null)
        {
            return new Double2(0d, 0d);
        }

        // StartIndex acts as the column count and EndIndex as the row count, so this node is the
        // grid's opposite corner.
        GridNode first = GetNode(grid, 0, 0, backward);
        GridNode last = GetNode(grid, grid.StartIndex - 1, grid.EndIndex - 1, backward);

        // Only points strictly inside the box spanned by the two corner nodes are corrected; a
        // point on its boundary or beyond gets zero.
        if (Math.Max(first.Position.X, last.Position.X) <= point.X || Math.Min(first.Position.X, last.Position.X) >= point.X ||
            Math.Max(first.Position.Y, last.Position.Y) <= point.Y || Math.Min(first.Position.Y, last.Position.Y) >= point.Y)
        {
            return new Double2(0d, 0d);
        }

        GridCellIndex cell = FindCell(grid, point.X, point.Y, backward);
        // ColumnHigh pairs with lu and ld and ColumnLow with ru and rd; RowHigh pairs with lu and
        // ru, matching the order Interpolate expects.
        GridNode lu = GetNode(grid, cell.ColumnHigh, cell.RowHigh, backward);
        GridNode ru = GetNode(grid, cell.ColumnLow, cell.RowHigh, backward);
        GridNode ld = GetNode(grid, cell.ColumnHigh, cell.RowLow, backward);
        GridNode rd = GetNode(grid, cell.ColumnLow, cell.RowLow, backward);

        return Interpolate(point.X, point.Y, lu, ru, ld, rd);
    }

    /// <summary>
    /// Interpolates linearly in Y within each row first: with lu.Y = 10, ru.Y = 0 and py = 2.5,
    /// ru's value gets weight 0.75 and lu's 0.25. It then blends the two row results in X,
    /// weighting each by the average fraction along the two column edges; rd.X = 0, ru.X = 10 and
    /// px = 4 give 0.4 toward the upper result. Each node pair must differ in the divided
    /// coordinate.
    /// </summary>
    private static Double2 Interpolate(double px, double py, GridNode lu, GridNode ru, GridNode ld, GridNode rd)
    {
        double upperX = (lu.Position.Y - py) / (lu.Position.Y - ru.Position.Y) * ru.Value.X + (py - ru.Position.Y) / (lu.Position.Y - ru.Position.Y) * lu.Value.X;
        double upperY = (lu.Position.Y - py) / (lu.Position.Y - ru.Position.Y) * ru.Value.Y + (py - ru.Position.Y) / (lu.Position.Y - ru.Position.Y) * lu.Value.Y;
        double lowerX = (ld.Position.Y - py) / (ld.Position.Y - rd.Position.Y) * rd.Value.X + (py - rd.Position.Y) / (ld.Position.Y - rd.Position.Y) * ld.Value.X;
        double lowerY = (ld.Position.Y - py) / (ld.Position.Y - rd.Position.Y) * rd.Value.Y + (py - rd.Position.Y) / (ld.Position.Y - rd.Position.Y) * ld.Value.Y;

        double x = ((rd.Position.X - px) / (rd.Position.X - ru.Position.X) + (ld.Position.X - px) / (ld.Position.X - lu.Position.X)) / 2d * upperX + ((px - ru.Position.X) / (rd.Position.X - ru.Position.X) + (px - lu.Position.X) / (ld.Position.X - lu.Position.X)) / 2d * lowerX;
        double y = ((rd.Position.X - px) / (rd.Position.X - ru.Position.X) + (ld.Position.X - px) / (ld.Position.X - lu.Position.X)) / 2d * upperY + ((px - ru.Position.X) / (rd.Position.X - ru.Position.X) + (px - lu.Position.X) / (ld.Position.X - lu.Position.X)) / 2d * lowerY;

        return new Double2(x, y);
    }

    /// <summary>
    /// Binary searches over columns at row 0 by Y, then over rows at that column by X, assuming
    /// coordinates fall as the index rises. Neighbor checks then pick a bracketing cell, and the
    /// final walk corrects the guess.
    /// </summary>
    private static GridCellIndex FindCell(PathBuffer grid, double px, double py, bool backward)
    {
        double low2 = 0d;
        double high2 = grid.EndIndex - 1;
        double low1 = 0d;
        double high1 = grid.StartIndex - 1;
        int s = 0;
        int t = 0;
        GridNode u = default;
        GridNode v = default;
        while (low1 < high1)
        {
            s = (int)Math.Floor((low1 + high1) / 2);
            u = GetNode(grid, s, t, backward);
            if (u.Position.Y > py)
            {
                low1 = s + 1;
            }
            else
            {
                high1 = s - 1;
            }
        }
        s = (int)Math.Floor((low1 + high1) / 2);
        while (low2 < high2)
        {
            t = (int)Math.Floor((low2 + high2) / 2);
            u = GetNode(grid, s, t, backward);
            if (u.Position.X > px)
            {
                low2 = t + 1;
            }
            else
            {
                high2 = t - 1;
            }
        }

        t = (int)Math.Floor((low2 + high2) / 2);

        // If no neighbor brackets the point, all four indices stay zero. Later checks overwrite
        // earlier ones, so the t + 1 or s + 1 neighbor wins when both bracket.
        GridCellIndex md = default;
        u = GetNode(grid, s, t, backward);
        if (t > 0)
        {
            v = GetNode(grid, s, t - 1, backward);
            if ((u.Position.X >= px && px >= v.Position.X) || (u.Position.X <= px && px <= v.Position.X))
            {
                md.RowLow = t - 1;
                md.RowHigh = t;
            }
        }
        if (t < grid.EndIndex - 1)
        {
            v = GetNode(grid, s, t + 1, backward);
            if ((u.Position.X >= px && px >= v.Position.X) || (u.Position.X <= px && px <= v.Position.X))
            {
                md.RowLow = t;
                md.RowHigh = t + 1;
            }
        }
        if (s > 0)
        {
            v = GetNode(grid, s - 1, t, backward);
            if ((u.Position.Y >= py && py >= v.Position.Y) || (u.Position.Y <= py && py <= v.Position.Y))
            {
                md.ColumnLow = s - 1;
                md.ColumnHigh = s;
            }
        }
        if (s < grid.StartIndex - 1)
        {
            v = GetNode(grid, s + 1, t, backward);
            if ((u.Position.Y >= py && py >= v.Position.Y) || (u.Position.Y <= py && py <= v.Position.Y))
            {
                md.ColumnLow = s;
                md.ColumnHigh = s + 1;
            }
        }

        Double2 p = new Double2(px, py);
        // Walks one cell at a time: a negative EdgeSide moves the cell across that edge, and the
        // loop stops once no edge test is negative, so a zero result counts as inside.
        while (true)
        {
            GridNode lu = GetNode(grid, md.ColumnHigh, md.RowHigh, backward);
            GridNode ru = GetNode(grid, md.ColumnLow, md.RowHigh, backward);
            GridNode ld = GetNode(grid, md.ColumnHigh, md.RowLow, backward);
            GridNode rd = GetNode(grid, md.ColumnLow, md.RowLow, backward);

            if (EdgeSide(ru, rd, p) < 0)
            {
                md.ColumnLow--;
                md.ColumnHigh--;
            }
            else if (EdgeSide(rd, ld, p) < 0)
            {
                md.RowLow--;
                md.RowHigh--;
            }
            else if (EdgeSide(ld, lu, p) < 0)
            {
                md.ColumnLow++;
                md.ColumnHigh++;
            }
            else if (EdgeSide(lu, ru, p) < 0)
            {
                md.RowLow++;
                md.RowHigh++;
            }
            else
            {
                break;
            }
        }

        return md;
    }

    /// <summary>
    /// FindCell reads the sign of the Cross result as the point's side of the edge, with negative
    /// meaning outside.
    /// </summary>
    private static double EdgeSide(GridNode from, GridNode to, Double2 point)
    {
        Double2 l = from.Position - to.Position;
        Double2 p = point - to.Position;
        return Double2.Cross(l, p);
    }

    /// <summary>
    /// Nodes are stored row-major with StartIndex nodes per row, so column 3 and row 2 read index
    /// 23 when StartIndex is 10. Left and Top give the node's position and Right and Bottom its
    /// correction value.
    /// </summary>
    private static GridNode GetNode(PathBuffer grid, int column, int row, bool backward)
    {
        Margins item = backward ? grid.BackwardItems[grid.StartIndex * row + column] : grid.ForwardItems[grid.StartIndex * row + column];
        return new GridNode
        {
            Value = new Double2(item.Right, item.Bottom),
            Position = new Double2(item.Left, item.Top)
        };
    }

    private struct GridCellIndex
    {
        public int ColumnLow;
        public int RowLow;
        public int ColumnHigh;
        public int RowHigh;
    }

    private struct GridNode
    {
        public Double2 Value;
        public Double2 Position;
    }
}
