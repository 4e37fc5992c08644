/// <summary>
/// Holds two CacheNode references, First and Second, either of which may be null.
/// </summary>
[Nullable(0)]
[NullableContext(2)]
internal sealed class EndpointPair
{
	public CacheNode First;

	public CacheNode Second;

	public EndpointPair(CacheNode first, CacheNode second)
	{
		this.First = first;
		this.Second = second;
	}
}
