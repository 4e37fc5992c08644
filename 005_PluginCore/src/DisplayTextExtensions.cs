/*
 * Maps each value of two enumerations to a display string fetched from StringTable by a fixed key.
 * Any value without a case throws ArgumentOutOfRangeException instead of returning text.
 */
using System;

internal static class DisplayTextExtensions
{
    public static string ToDisplayText(this apv value)
    {
        switch (value)
        {
            // These three members fall through to one case and share the same display text.
            case apv.c5e90a97205e4cce3f24e1a3:
            case apv.cf8a4e8704d59639beb27bdb:
            case apv.e20fdec86eeac4b377f29abb:
                return StringTable.cxg(-417468797);
            case apv.c8547eb971461fd57efe5591:
                return StringTable.cxg(-417468779);
            case apv.c7f19112491513d11f66d983:
                return StringTable.cxg(-417468691);
            case apv.cb49ec3e3a95f30c2c4d738f:
                return StringTable.cxg(-417468700);
            case apv.c93c22ee0e12b5b5040bff19:
                return StringTable.cxg(-417468676);
            case apv.ce71c325ca38473453b8c2b2:
                return StringTable.cxg(-417468687);
            // Unlisted values, including integers cast to the enum that match no member, end here;
            // a new enum member needs its own case or it will throw.
            default:
                throw new ArgumentOutOfRangeException(nameof(value));
        }
    }
    public static string ToDisplayText(this aoa value)
    {
        switch (value)
        {
            case aoa.cc47677361bb4b88a5f6e74d:
                return StringTable.cxg(-417468725);
            case aoa.c08a2775673344a80b33d027:
                return StringTable.cxg(-417468734);
            default:
                throw new ArgumentOutOfRangeException(nameof(value));
        }
    }
}
