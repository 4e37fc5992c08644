/*
 * Converts a SharpFont FTVector into a Double2, with its X and Y as doubles.
 */
using SharpFont;

internal static class VectorExtensions
{
	public static Double2 ToPoint(this FTVector vector)
	{
		return new Double2(vector.X.ToDouble(), vector.Y.ToDouble());
	}
}
