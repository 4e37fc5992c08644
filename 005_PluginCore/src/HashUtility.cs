/*
 * Computes the 32-bit FNV-1a hash over a string's UTF-16 code units. A null string hashes to zero.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

internal sealed class HashUtility
{
    internal static uint ComputeFnvHash(string tm)
    {
        uint seed = default(uint);
        if (tm != null)
        {
            seed = 0x811c9dc5;
            for (int s = 0; s < tm.Length; ++s)
            {
                seed = ((uint)tm[s] ^ seed) * (uint)0x1000193;
            }
        }
        return (seed);
    }
}
