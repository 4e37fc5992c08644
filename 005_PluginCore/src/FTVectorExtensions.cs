using System.Windows;

using Newtonsoft.Json;

using SharpFont;

internal static class FTVectorExtensions
{
    /// <summary>
    /// Converts both fixed-point coordinates to double.
    /// </summary>
    public static Point2D2 ToDoublePoint(this FTVector vector)
    {
        return new Point2D2(vector.X.ToDouble(), vector.Y.ToDouble());
    }
}
