using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using System.Windows.Media.Animation;

internal static class HashUtilities
{
    /// <summary>Computes a deterministic hash of the given string, processing characters in pairs.</summary>
    /// <param name="str">Base string to hash </param>
    /// <returns>An int32 representing a deterministic hash function of the given <paramref name="str"/></returns>
    public static int ComputeHash(string str)
    {
        // Even-indexed characters feed hash1 and odd-indexed ones feed hash2, each starting from
        // 5381.
        int hash1 = 5381;
        int hash2 = hash1;

        for (int i = 0; i < str.Length; i += 2)
        {
            // The shift-and-add multiplies by 33; int arithmetic wraps on overflow unless built as
            // checked.
            hash1 = ((hash1 << 5) + hash1) ^ str[i];
            // With an odd length the last character has no partner, so the loop stops before
            // reading past the end.
            if (i == str.Length - 1)
                break;
            hash2 = ((hash2 << 5) + hash2) ^ str[i + 1];
        }

        // An empty string returns 5381 + 5381 * 1566083941, with the product wrapped to 32 bits.
        return hash1 + (hash2 * 1566083941);
    }

    /// <summary>Creates a HashSet from the given IEnumerable.</summary>
    /// <param name="hashableEnum">IEnumerable of T to convert to HashSet</param>
    /// <typeparam name="T">Type param for the object we're processing</typeparam>
    /// <returns>A HashSet of Type-{T} objects holding the distinct values of <paramref name="hashableEnum"/>.</returns>
    public static HashSet<T> ToHashSet<T>(this IEnumerable<T> hashableEnum)
    {
        return new HashSet<T>(hashableEnum);
    }
}
