using System;

internal struct RotatedPoint
{
    public RotatedPoint(uint code, uint flags, float radius, float angle, bool snap = false)
    {
        this.Code = code;
        this.Flags = flags;
        if (snap)
        {
            // For each byte of Flags that is not 0xFF, its two lowest bits are cleared; mask 3
            // moves up eight bits per byte.
            uint mask = 3U;
            for (int i = 0; i <= 24; i += 8)
            {
                if ((this.Flags >> i & 255U) != 255U)
                {
                    this.Flags -= this.Flags & mask;
                }
                mask <<= 8;
            }
            // Snaps the angle to whole steps of 2 degrees (pi/90); 0.05 rad is about 2.86 degrees
            // and becomes 4 degrees.
            angle = (float)(Math.Round(angle * 90f / Math.PI) * Math.PI / 90.0);
        }
        this.Offset = new Float2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
    }

    public uint Code;

    public uint Flags;

    public Float2 Offset;
}
