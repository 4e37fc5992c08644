/*
 * Turns a Block, a list of Line2 lists of Cell, into plain text. A Line2 concatenates each cell's
 * text followed by "\n\r", and a Block concatenates each line's text followed by
 * Environment.NewLine.
 */
using System;
using System.Collections.Generic;

internal sealed class Block : List<Line2>
{
    public override string ToString()
    {
        string text = string.Empty;
        using (List<Line2>.Enumerator enumerator = GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Line2 line = enumerator.Current;
                // Every line, the last included, gets a trailing newline, and an empty block
                // yields an empty string.
                text = string.Concat(new string[]
                {
                    text,
                    line.ToString(),
                    Environment.NewLine
                });
            }
        }
        return text;
    }
}

internal sealed class Line2 : List<Cell>
{
    public override string ToString()
    {
        string text = string.Empty;
        using (List<Cell>.Enumerator enumerator = GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Cell cell = enumerator.Current;
                text = text + cell.ToString() + "\n\r";
            }
        }
        return text;
    }
}
