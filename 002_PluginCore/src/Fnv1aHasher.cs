/// <summary>
/// Folds each UTF-16 char into a 32-bit FNV-1a hash, XOR first and then multiply; null gives 0 and
/// empty gives the starting basis.
/// </summary>
internal sealed class Fnv1aHasher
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
