/// <summary>
/// Holds one integer value and exposes a shared static mask constant.
/// </summary>
internal struct ColorMask
{
    internal int Value;

    public static readonly int LowBitsMask = 268435455;
}
