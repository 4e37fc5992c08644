/*
 * Collects points from an ElementReader for a polygon and subtracts an offset from each one. It
 * narrows each point to float before appending it to the caller's list, while CollectItems fills
 * the indexes.
 */
using System.Collections.Generic;

internal static class GeometryExtensions
{
    public static void AppendOffsetPoints(this ElementReader me, ref List<Float2> points, ref List<int> indexes, BoundingBox2 hjPolygon, Double2 offset)
    {
        List<Double2> collected = new List<Double2>();
        me.CollectItems(ref collected, ref indexes, hjPolygon);
        foreach (Double2 point in collected)
        {
            points.Add(new Float2((float)(point.X - offset.X), (float)(point.Y - offset.Y)));
        }
    }
}
