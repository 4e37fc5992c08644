/*
 * Converts a radius and an angle in radians into a Cartesian RoomData position, stored with two
 * uint values; with snap set, it rounds the angle and clears bits in the second value first.
 */
using System;

internal struct PolarPoint
{
    public uint FirstPart;
    public uint SecondPart;
    public RoomData Position;

    public PolarPoint(uint first, uint second, float radius, float angle, bool snap = false)
    {
        this.FirstPart = first;
        this.SecondPart = second;
        if (snap)
        {
            // The mask moves across the four bytes, clearing the two low bits of each byte that is
            // not 255; bytes equal to 255 stay unchanged.
            uint num = 3;
            for (int i = 0; i <= 24; i += 8)
            {
                if (((this.SecondPart >> i) & 255u) != 255u)
                {
                    this.SecondPart -= this.SecondPart & num;
                }
                num = num << 8;
            }
            // Rounds to the nearest multiple of π/90 (2 degrees): 0.05 rad gives 0.05*90/π ≈ 1.43,
            // rounds to 1, and becomes π/90 ≈ 0.0349.
            angle = (float)((Math.Round(angle * 90f / Math.PI) * Math.PI) / 90.0);
        }
        this.Position = new RoomData((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
    }
}
