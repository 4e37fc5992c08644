/*
 * Copies a glyph shape into a flat snapshot of its character, face name, points, indices and
 * depth, deriving aspect ratio and largest extent from the outline size and rescaling each point
 * against the outline.
 */
using System;
using System.Linq;

internal sealed class DrawingSnapshot
{
    internal char Symbol;

    internal double AspectRatio;

    public string Label;

    public ScaledPoint[] Layers;

    public int[] Indices;

    public double MaxExtent;

    public double Scale;

    public bool IsVisible;

    public DrawingSnapshot(GlyphShape shape)
      : base()
    {
        this.Symbol = shape.Character;
        this.Label = shape.FaceName;
        // Width over height as doubles: a 4 by 2 outline gives 2 here and 4 for MaxExtent; a zero
        // height gives infinity or NaN, not an exception.
        this.AspectRatio = shape.Outline.Size().X / shape.Outline.Size().Y;
        this.MaxExtent = System.Math.Max(shape.Outline.Size().X, shape.Outline.Size().Y);
        this.Layers = new ScaledPoint[shape.Points.Length];
        for (int i = 0; i < this.Layers.Length; i++)
        {
            this.Layers[i] = new ScaledPoint(shape.Points[i], shape.Outline);
        }
        // The array is shared with the shape, so later edits to either are seen by both.
        this.Indices = shape.Indices;
        // The negation of IsEmpty, so it is true when the shape is not empty.
        this.IsVisible = !shape.IsEmpty;
        this.Scale = shape.Depth;
    }
}
