/*
 * Supplies a repeatable string hash, plus a ToHashSet helper that copies a sequence into a set and
 * drops duplicates.
 */
using System.Collections.Generic;

internal static class HashingExtensions
{
    public static int ComputeStringHash(string text)
    {
        int hash1 = 5381;
        int hash2 = hash1;
        // Even-index characters feed hash1 and odd-index ones feed hash2; with an odd length the
        // loop breaks after the last character.
        for (int i = 0; i < text.Length; i += 2)
        {
            hash1 = ((hash1 << 5) + hash1) ^ text[i];
            if (i == text.Length - 1)
            {
                break;
            }
            hash2 = ((hash2 << 5) + hash2) ^ text[i + 1];
        }
        return hash1 + hash2 * 1566083941;
    }

    public static HashSet<T> ToHashSet<T>(this IEnumerable<T> source)
    {
        return new HashSet<T>(source);
    }
}
