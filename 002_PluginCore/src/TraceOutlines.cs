/*
 * Traces each polyline of a Block against dxv and gathers the traced pieces into a new Block;
 * TextRunList joins its runs into text. TraceLine fills dxz through dyc, BuildLine turns each dxz
 * node into points, and dxz and dya are cleared after every line.
 */
using System;
using System.Collections.Generic;

internal sealed class TraceOutlines : TracerBase
{
    public Block TraceOutlines2(Block a)
    {
        Block b = new Block(0);
        // An empty dxv gives an empty result. Lines under two points, or whose kfl result fails
        // the Intersects check, are skipped.
        if (dxv.IsEmpty())
            return b;

        foreach (Line2 r in a)
        {
            if (r.Count >= 2)
            {
                dxy = ListOps.kfl(r);
                if (dxv.Intersects(dxy))
                {
                    TraceLine(r);
                    foreach (TreeNode2 o in dxz)
                    {
                        Line2 path = BuildLine(o);
                        if (path.Count > 0)
                            b.Add(path);
                    }
                    dxz.Clear();
                    for (int i = 0; i < 8; i++)
                        dya[i].Clear();
                }
            }
        }
        return b;
    }

    private Line2 BuildLine(TreeNode2 a)
    {
        Line2 b = new Line2(0);
        // A null or self-parented node gives an empty line. Otherwise parents are followed from
        // a.Parent until the chain returns to it.
        if (a == null || ReferenceEquals(a, a.Parent))
            return b;

        a = a.Parent;
        b.Add(a.Payload);
        for (TreeNode2 q = a.Parent; !ReferenceEquals(q, a); q = q.Parent)
            b.Add(q.Payload);
        return b;
    }

    private void TraceLine(Line2 a)
    {
        dxz.Clear();
        if (a.Count >= 2 && !dxv.IsEmpty())
        {
            TraceState c = TraceState.Inside;
            int i = 1;
            int j = a.Count - 1;
            TraceState state;
            // If the first point fails dys, the first later point that passes is sought. If none
            // passes, every point goes to dyc with false and tracing stops.
            if (!TracerBase.dys(dxv, a[0], out state))
            {
                for (; i <= j && !TracerBase.dys(dxv, a[i], out c); i++) ;
                if (i > j)
                {

                    foreach (Cell p in a)
                        dyc(p, false);
                    return;
                }

                if (c == TraceState.Inside)
                    state = TraceState.Inside;
                i = 1;
            }
            if (state == TraceState.Inside)
                dyc(a[0], false);
            while (i <= j)
            {
                c = state;
                dyu(a, ref state, ref i, j);
                if (i > j)
                    break;
                Cell previous = a[i - 1];
                TraceState k = state;
                // Without a crossing, i advances. A crossing made while neither state is Inside
                // first adds the reverse crossing.
                if (!TracerBase.dyt(dxx, a[i], previous, ref k, out Cell crossing))
                    i++;
                else if (state == TraceState.Inside)
                    dyc(crossing, true);
                else if (c != TraceState.Inside)
                {
                    k = c;
                    TracerBase.dyt(dxx, previous, a[i], ref k, out Cell reverseCrossing);
                    dyc(reverseCrossing, false);
                    dyc(crossing, false);
                }
                else
                    dyc(crossing, false);
            }
        }
    }

}

internal sealed class TextRunList : List<FixedCellList>
{
    public string ConcatFormatted(int a)
    {
        FixedCellList current = default;
        string text = string.Empty;
        foreach (var item in this)
        {
            current = item;
            // Every run, the last included, ends with a newline; an empty list gives an empty
            // string.
            text += current.JoinFixed(a) + Environment.NewLine;
        }
        return text;
    }
}
