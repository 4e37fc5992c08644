/*
 * Converts a SharpFont FTVector into a Double2 of double coordinates.
 */
using System.Windows;

using Newtonsoft.Json;

using SharpFont;

internal static class FTVectorExtensions
{
    public static Double2 ToDoublePoint(this FTVector vector)
    {
        return new Double2(vector.X.ToDouble(), vector.Y.ToDouble());
    }
}
