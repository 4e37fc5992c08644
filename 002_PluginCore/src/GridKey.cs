using System;

internal struct GridKey
    {
    internal uint KeyHigh, KeyLow;


    public GridKey(Float2 point, Bounds2D bounds, double cellSize, uint index)
        {
        uint column, row;

        // Column and row are cell counts from the bounds minimum, rounded to the nearest cell. A
        // point left of or below the minimum is forced to 0 by the checks after this.
        column = (uint)Math.Round((point.X - bounds.Min.X) / cellSize);
        row = (uint)Math.Round((point.Y - bounds.Min.Y) / cellSize);


        if (point.X - bounds.Min.X < 0)
            {
            column = 0;
            }
        // Column and row are each clamped to 24 bits so the two fit together in the 48 bits shared
        // by KeyHigh and KeyLow.
        if (column >= 0x01000000)
            {
            column = 0x00ffffff;
            }
        if (point.Y - bounds.Min.Y < 0)
            {
            row = 0;
            }
        if (row >= 0x01000000)
            {
            row = 0x00ffffff;
            }

        // The 64-bit key is column (24 bits), row (24 bits), index (16 bits). KeyHigh holds the
        // column and the top 8 row bits. KeyLow holds the low 16 row bits and the index. For
        // column 5, row 0x012345: KeyHigh = 0x500 + 0x01 = 0x501 and KeyLow = 0x2345 << 16 plus
        // the index.
        KeyHigh = (column << 8) + (row >> 16);
        // The index is added, not masked, so it must stay below 0x10000 or it carries into the row
        // bits.
        KeyLow = ((row & 0x0000ffff) << 16) + index;
        }

    }
