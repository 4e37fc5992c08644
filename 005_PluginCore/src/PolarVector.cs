/*
 * Holds two 32-bit words and a 2D position built from a length and an angle. With scaleRot, the
 * angle is snapped to a multiple of π/90 (2 degrees).
 */
using System;

internal struct PolarVector
{
    public UInt32 Id, Mask;
    public Float2 Position;
    public PolarVector(UInt32 white, UInt32 black, Single scale, Single angle, Boolean scaleRot = false)
    {
        Id = white;
        Mask = black;

        if (scaleRot)
        {
            // Each mask byte other than 0xFF has its low two bits cleared, so 0x12FF3407 becomes
            // 0x10FF3404.
            UInt32 mask = (0x03u);
            for (Int32 pos = 0; pos <= 24; pos += 8)
            {
                if (((Mask >> pos) & 0xFF) != 0xFF)
                    Mask -= Mask & mask;
                mask <<= 8;
            }

            angle = (float)(Math.Round(angle * 90 / Math.PI) * Math.PI / 90);
        }
        Position = new Float2((float)(scale * Math.Cos(angle)), (float)(scale * Math.Sin(angle)));
    }
}
