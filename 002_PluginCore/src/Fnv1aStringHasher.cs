/// <summary>
/// Computes a 32-bit FNV-1a hash over the string's chars by XOR and then multiply; a null string
/// yields 0 and an empty one yields the basis.
/// </summary>
internal sealed class Fnv1aStringHasher
{
    internal static uint ComputeFnv1a(string text)
    {
        uint result = 0u;
        if (text != null)
        {
            result = 2166136261u;
            int i = 0;
            while (i < text.Length)
            {
                result = (text[i] ^ result) * 16777619u;
                i++;
            }
        }
        return result;
    }
}
