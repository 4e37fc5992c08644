/// <summary>
/// Wraps a MessageEnvelope built with the given converter as both of its arguments, forwards each
/// call to it and turns its Tuple results into value tuples; TryFind returns null when
/// InvokeSafely, called with false, returns null.
/// </summary>
internal sealed class KeyedLookup<TConverter, TValue> where TConverter : IValueConverter<TValue>
{
	private MessageEnvelope<TConverter, TValue> cache;

	public KeyedLookup(TConverter converter)
	{
		cache = new MessageEnvelope<TConverter, TValue>(converter, converter);
	}

	public (string, string) Lookup(TValue value)
	{
		System.Tuple<string, string> pair = cache.SerializeResult(value);
		return (pair.Item1, pair.Item2);
	}

	public string Resolve(string key)
	{
		return cache.ExtractPayload(key);
	}

	public T Get<T>(string key, string fallback)
	{
		return cache.ReadValue<T>(key, fallback);
	}

	public (string, string)? TryFind(string key)
	{
		System.Tuple<string, string> pair = cache.InvokeSafely(key, false);
		if (pair != null)
		{
			return (pair.Item1, pair.Item2);
		}
		return null;
	}
}
