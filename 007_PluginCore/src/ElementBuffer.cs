// Moved out of 05_Plugin_API.cs.
public sealed class ElementBuffer
{
    public Offset2D[] Slots = new Offset2D[3];
}
