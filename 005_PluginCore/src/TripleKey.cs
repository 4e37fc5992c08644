/// <summary>
/// Joins Head, Body and Tail with the same table separator between each.
/// </summary>
internal sealed class TripleKey
{
    public string Head;
    public string Body;
    public string Tail;

    public override string ToString()
    {
        return Head + StringTable.Get(-417508683) + Body + StringTable.Get(-417508683) + Tail;
    }
}
