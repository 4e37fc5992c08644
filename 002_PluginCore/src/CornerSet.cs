/// <summary>
/// Holds a three-element array of Vector2D corners, created with default elements.
/// </summary>
public sealed class CornerSet
{
  public Vector2D[] Corners = new Vector2D[3];
}
