/*
 * Pairs an index range with forward and backward lists of Margins.
 */
using System.Collections.Generic;

internal sealed class PathBuffer
{
    public int StartIndex;
    public int EndIndex;
    public List<Margins> ForwardItems = new List<Margins>();
    public List<Margins> BackwardItems = new List<Margins>();
}
