/// <summary>
/// Holds three Point2D slots in an array created with each instance.
/// </summary>
public sealed class Triangle2D
{
	public Point2D[] Slots = new Point2D[3];
}
