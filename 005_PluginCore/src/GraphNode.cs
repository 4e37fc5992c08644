/*
 * Mutable node record made of public link fields. Only Payload starts non-null, as a new
 * ItemCollection(0), and NullableContext(2) marks the other references nullable.
 */
using System.Collections.Generic;

[Nullable(0)]
[NullableContext(2)]
internal sealed class GraphNode
{
    public int Index;
    public GraphNode Next;
    public ChartNode Left;
    public ChartNode Right;
    public CacheNode Owner;
    public Token Source;
    public Edge Target;
    public bool IsMarked;
    public List<int> Indices;

    [Nullable(1)]
    public ItemCollection Payload = new ItemCollection(0);

    public GraphNode()
    {
    }
}
