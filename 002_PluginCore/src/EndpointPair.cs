/// <summary>
/// Pairs two circular nodes, First and Second, given to the constructor.
/// </summary>
internal sealed class EndpointPair
{
    public CircularNode First;

    public CircularNode Second;

    public EndpointPair(CircularNode first, CircularNode second)
    {
        First = first;
        Second = second;
    }
}
