/// <summary>
/// Holds two ElementNode references, either of which may be null under the class's nullable
/// context.
/// </summary>
[NullableContext(2)]
[Nullable(0)]
internal sealed class NodePair
{
    public ElementNode First;
    public ElementNode Second;

    public NodePair(ElementNode first, ElementNode second)
    {
        First = first;
        Second = second;
    }
}
