using System;

/// <summary>
/// Holds padded extents and a metres-per-dot scale for rasterising a box.
/// </summary>
class ViewScale
{
    public Bounds2D Extents;
    public double Scale;
    internal ViewScale(Bounds2D elementBox, Double2 padding, int width = 1000)
    {
        Extents = new Bounds2D();
        Extents.ExpandToInclude(elementBox.Min + padding);
        Extents.ExpandToInclude(elementBox.Max + padding);
        // Converts dots per inch to dots per metre; with width 1000, 1000 × 100 / 2.54 ≈ 39370
        // dots per metre, giving a scale of about 0.0000254 m per dot.
        double dotsPerMeter = width * 100d / 2.54; // Dots per meter;
        Scale = 1 / dotsPerMeter; // Meter per dot;

        // Check if floating point number resolution is exceeded

        if (Scale * 0xffffff < Math.Max(Extents.Size().X, Extents.Size().Y)) Scale = Math.Max(Extents.Size().X, Extents.Size().Y) / 0xffffff;
    }
}
