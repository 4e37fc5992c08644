/// <summary>
/// NodeList's start of an empty list and the insertion that Lookup hands on to. Its nodes come from
/// the store and go back to it.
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
    /// Puts value into the list in the matcher's order and returns its new node: walks back from
    /// start to the first node that the matcher places before value (or the sentinel) and links
    /// a node from the store after it, so FindNext finds it. No other member adds a node.
    /// </summary>
    private Node Search(Node start, T0 value)
    {
        Node node = start;
        do
        {
            node = node.Previous;
        } while (node.Value != null && !matcher(node.Value, value));
        Node added = store.Create<Node>();
        added.Value = value;
        added.Next = node.Next;
        node.Next.Previous = added;
        added.Previous = node;
        node.Next = added;
        return added;
    }
}
