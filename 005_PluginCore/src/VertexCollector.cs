/*
 * Collects face slots for export and removes duplicate vertices. A vertex gets the dictionary's
 * size as its index when first seen, so that index matches its place in the list only while
 * callers fill both together. Every call also records a slot and passes the position to the
 * extents.
 */
using System.Collections.Generic;

using Autodesk.Revit;
using Autodesk.Revit.DB;

internal sealed class VertexCollector
{
    public ExportSettings2 source;
    public List<ObjectSlot> faces = new List<ObjectSlot>();
    public BoundingBox2 extents = new BoundingBox2();

    public VertexCollector(ExportSettings2 appInfo)
    {
        source = appInfo;
    }

    public void RegisterVertex(Float2 position, PolarVector vertex, Dictionary<PolarVector, uint> indices, List<PolarVector> vertices)
    {
        if (!indices.TryGetValue(vertex, out uint id))
        {
            id = (uint)indices.Count;
            indices.Add(vertex, id);
            vertices.Add(vertex);
        }

        ObjectSlot slot = new ObjectSlot(position, id, source.gvb);
        faces.Add(slot);
        extents.ghd(position.X, position.Y);
    }
}
