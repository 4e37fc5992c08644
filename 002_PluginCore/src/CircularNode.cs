/// <summary>
/// Node of a circular doubly linked list; a new node links to itself, forming a one-element ring.
/// </summary>
internal sealed class CircularNode
{
    public Cell Key;
    public CircularNode Next;
    public CircularNode Previous;
    public NodeValue Value;
    public ScheduledItem Tag;

    public CircularNode(Cell key, NodeValue value)
    {
        Key = key;
        Value = value;
        Next = this;
        Previous = this;
        Tag = null;
    }
}
