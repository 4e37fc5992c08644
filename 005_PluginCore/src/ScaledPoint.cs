/*
 * Quantizes a point to 16-bit coordinates measured from the bounds' minimum.
 */
using System;

internal struct ScaledPoint
{
    internal ushort X;
    internal ushort Y;

    public ScaledPoint(Double2 point, Bounds2D bounds)
    {
        // Both axes share one scale, the larger size over 65536. With width 100, x 50 maps to
        // 32768 and x 100 clamps to 65535.
        double scale = Math.Max(bounds.Size().X, bounds.Size().Y) / 65536d;
        X = (ushort)Math.Max(0d, Math.Min(65535d, Math.Round((point.X - bounds.Min.X) / scale)));
        Y = (ushort)Math.Max(0d, Math.Min(65535d, Math.Round((point.Y - bounds.Min.Y) / scale)));
    }
}
