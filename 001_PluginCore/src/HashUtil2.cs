/// <summary>
/// Computes a 32-bit FNV-1a hash over the string's UTF-16 chars; null yields 0.
/// </summary>
internal sealed class HashUtil2
{
	internal static uint Fnv1aHash(string text)
	{
		uint hash = 0u;
		if (text != null)
		{
			hash = 2166136261u;
			int i = 0;
			while (i < text.Length)
			{
				hash = (uint)((text[i] ^ hash) * 16777619);
				i++;
			}
		}
		return hash;
	}
}
