using System.Collections.Generic;

internal sealed class BoundingBox2D
{
    public double MinX;
    public double MinY;
    public double MaxX;
    public double MaxY;
    /// <summary>
    /// IsEmpty is kept separately from the Min and Max fields, so callers should check it before
    /// they read the bounds.
    /// </summary>
    public bool IsEmpty;
}

