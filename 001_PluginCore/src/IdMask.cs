internal struct IdMask
{
    public static readonly int MaxValue = 268435455;
    internal int Bits;
}
