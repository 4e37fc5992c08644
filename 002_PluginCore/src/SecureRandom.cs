/*
 * Produces random integers and doubles from one cryptographic generator created in the static
 * constructor. Each method fills a fresh buffer and reinterprets its bytes.
 */
using System;
using System.Security.Cryptography;

internal static class SecureRandom
{
    static SecureRandom()
    {
        rng = RandomNumberGenerator.Create();
    }

    private static readonly RandomNumberGenerator rng;

    public static int NextInt32()
    {
        var bytes = new byte[4];
        rng.GetBytes(bytes);
        // This covers the full signed range, negatives included.
        return BitConverter.ToInt32(bytes, 0);
    }

    public static uint NextUInt32()
    {
        var bytes = new byte[4];
        rng.GetBytes(bytes);
        return BitConverter.ToUInt32(bytes, 0);
    }

    public static long NextInt64()
    {
        var bytes = new byte[8];
        rng.GetBytes(bytes);
        return BitConverter.ToInt64(bytes, 0);
    }

    public static ulong NextUInt64()
    {
        var bytes = new byte[8];
        rng.GetBytes(bytes);
        return BitConverter.ToUInt64(bytes, 0);
    }

    public static double NextDouble()
    {
        var bytes = new byte[8];
        rng.GetBytes(bytes);
        var asByte = BitConverter.ToUInt64(bytes, 0);
        // The top 53 bits are kept and divided by 2^53, giving a value in [0,1). For example, all
        // bits set give (2^53-1)/2^53, just below 1.
        var asUInt = asByte >> 11;
        return (double)asUInt / (1UL << 53);
    }
}
