/// <summary>
/// Holds a cached value with its owning graph node; Head and Tail begin as itself, Link as null.
/// </summary>
internal sealed class CacheNode
{
    public CacheValue Content;

    public CacheNode Head;

    public CacheNode Tail;

    public GraphNode Owner;

    public CacheLink Link;

    public CacheNode(CacheValue content, GraphNode owner)
    {
        Content = content;
        Owner = owner;
        Head = this;
        Tail = this;
        Link = null;
    }
}
