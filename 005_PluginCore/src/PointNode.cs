/*
 * A singly linked list node holding a point. Its index starts at -1.
 */
using SharpFont;

internal sealed class PointNode
{
    public Double2 point;
    public int index = -1;

    public PointNode next;
    public PointNode()
    {
    }
}
