/// <summary>
/// Forwards every call to a single cache entry and turns its Tuple results into value tuples.
/// </summary>
internal sealed class KeyedLookup<TConverter, TValue> where TConverter : IValueConverter2<TValue>
{
	private CacheEntry<TConverter, TValue> cache;

	public KeyedLookup(TConverter converter)
	{
		cache = new CacheEntry<TConverter, TValue>(converter, (IValueConverter2<TValue>)converter);
	}

	public (string, string) Lookup(TValue value)
	{
		System.Tuple<string, string> pair = cache.Lookup(value);
		return (pair.Item1, pair.Item2);
	}

	public string Resolve(string key)
	{
		return cache.Resolve(key);
	}

	public T Get<T>(string key, string fallback)
	{
		return cache.Get<T>(key, fallback);
	}

	/// <summary>
	/// Returns null, not a pair, when the cache finds nothing for key.
	/// </summary>
	public (string, string)? TryFind(string key)
	{
		System.Tuple<string, string> pair = cache.Find(key, false);
		if (pair != null)
		{
			return (pair.Item1, pair.Item2);
		}
		return null;
	}
}
