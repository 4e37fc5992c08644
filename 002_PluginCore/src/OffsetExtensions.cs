/*
 * Lets the element fill a fresh point list and the caller's indices through CollectGeometry, then
 * appends each point minus offset, narrowed to float.
 */
using System.Collections.Generic;

internal static class OffsetExtensions
{
    public static void AppendOffsetPoints(this SheetElement element, ref List<Float2> points, ref List<int> indices, Bounds2D bounds, Double2 offset)
    {
        List<Double2> geometry = new List<Double2>();
        element.CollectGeometry(ref geometry, ref indices, bounds);
        foreach (Double2 point in geometry)
        {
            points.Add(new Float2((float)(point.X - offset.X), (float)(point.Y - offset.Y)));
        }
    }
}
