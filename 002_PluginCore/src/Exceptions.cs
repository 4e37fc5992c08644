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
                // Cells are separated by "\n\r", unlike Block, which uses Environment.NewLine
                // between lines.
                text = text + cell.ToString() + "\n\r";
            }
        }
        return text;
    }
}

internal sealed class TreeNode4
{
    public TreeNode4(Cell token, NodeFlags data, TreeNode4 right)
    {
        this.Token = token;
        this.Data = data;
        this.Left = null;
        this.Right = right;
    }

    public readonly Cell Token;

    public TreeNode4 Left;

    public TreeNode4 Right;

    public NodeFlags Data;
}
