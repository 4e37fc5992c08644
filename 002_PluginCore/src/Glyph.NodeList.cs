/// <summary>
/// The other half of NodeList (Glyph.cs), declared nowhere: the start of an empty list and the
/// look-up that Lookup hands on to. Its nodes come from the store and go back to it.
/// </summary>
internal sealed partial class NodeList<T0> where T0 : class
{
    /// <summary>
    /// Takes the sentinel head from the store and links it to itself: the empty list.
    /// </summary>
    private void Initialize()
    {
        head = store.Create<Node>();
        head.Next = head;
        head.Previous = head;
    }

    /// <summary>
    /// Walks on from start to the node that holds value itself; like FindNext, it ends at the
    /// sentinel (whose Value is null) when no node holds it.
    /// </summary>
    private Node Search(Node start, T0 value)
    {
        Node node = start.Next;
        while (node.Value != null && !ReferenceEquals(node.Value, value))
        {
            node = node.Next;
        }
        return node;
    }
}
