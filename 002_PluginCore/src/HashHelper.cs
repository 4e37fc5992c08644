/// <summary>
/// Computes the 32-bit FNV-1a hash over a string's UTF-16 code units; null hashes to 0.
/// </summary>
internal sealed class HashHelper
{
	internal static uint ComputeFnvHash(string str)
	{
		uint result = 0U;
		if (str != null)
		{
			result = 2166136261U;
			for (int i = 0; i < str.Length; i++)
			{
				result = ((uint)str[i] ^ result) * 16777619U;
			}
		}
		return result;
	}
}
