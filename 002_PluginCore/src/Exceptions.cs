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

internal sealed class Vector2
{
    public Vector2(double x, double y)
    {
        this.X = x;
        this.Y = y;
    }

    public double Dot(Vector2 other)
    {
        return this.X * other.X + this.Y * other.Y;
    }

    private double Length()
    {
        return Math.Sqrt(this.X * this.X + this.Y * this.Y);
    }

    /// <summary>
    /// A zero-length vector divides by zero and leaves both components NaN.
    /// </summary>
    public void Normalize()
    {
        double num = this.Length();
        this.X /= num;
        this.Y /= num;
    }

    public static double SignedAngle(Vector2 first, Vector2 second)
    {
        // Cross product over dot product through Atan2 gives degrees in (-180, 180]; positive when
        // second lies counter-clockwise of first.
        return Math.Atan2(first.X * second.Y - second.X * first.Y, first.X * second.X + first.Y * second.Y) * (180.0 / Math.PI);
    }

    public double X;

    public double Y;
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

public struct Quad
{
    public Quad(string first, string second, string third, string fourth)
    {
        this.FirstPart = first;
        this.SecondPart = second;
        this.ThirdPart = third;
        this.FourthPart = fourth;
    }

    public string FirstPart;

    public string SecondPart;

    public string ThirdPart;

    public string FourthPart;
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
            uint num = 3U;
            for (int i = 0; i <= 24; i += 8)
            {
                if ((this.Flags >> i & 255U) != 255U)
                {
                    this.Flags -= this.Flags & num;
                }
                num <<= 8;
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
