public sealed class SlotBuffer {
	public Vector2D[] slots = new Vector2D[3];
}
