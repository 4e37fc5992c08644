public sealed class ElementBuffer
{
    public Offset2D[] Slots = new Offset2D[3];
}
