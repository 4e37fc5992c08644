/// <summary>
/// Hashes the text one UTF-16 char at a time: XOR into the offset basis, then multiply by the FNV
/// prime, wrapping. Null gives 0.
/// </summary>
internal sealed class Fnv1aHasher
{
    internal static uint ComputeHash(string text)
    {
        uint hash = 0;
        if (text != null)
        {
            hash = 0x811c9dc5u;
            unchecked
            {
                for (var i = 0; i < text.Length; i++)
                {
                    hash = (text[i] ^ hash) * 0x01000193;
                }
            }
        }
        return hash;
    }
}
