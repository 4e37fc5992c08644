/*
 * Turns an EntityBundle into arrays. Marker pairs are copied in order into two hash arrays. Each
 * section, entry and link becomes its own SegmentedChunk, ShapeCollection or PatchItem, built in
 * parallel with the same options.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

internal sealed class ParallelTableBuilder
{
    #region Fields

    public uint[] NameHashes;

    public uint[] ValueHashes;

    public SegmentedChunk[] Components;

    public ShapeCollection[] Groups;

    public PatchItem[] Records;

    #endregion

    #region Constructors

    public ParallelTableBuilder(EntityBundle source, Double2 options)
    {
        // Both hash arrays share marker indexes, so NameHashes[i] and ValueHashes[i] come from the
        // same marker.
        NameHashes = new uint[source.markers.Count];
        ValueHashes = new uint[source.markers.Count];
        for (int i = 0; i < source.markers.Count; i++)
        {
            MarkerInfo marker = source.markers[i];
            NameHashes[i] = marker.Primary;
            ValueHashes[i] = marker.Secondary;
        }

        Components = new SegmentedChunk[source.sections.Count];
        Groups = new ShapeCollection[source.entries.Count];
        Records = new PatchItem[source.links.Count];

        // Each iteration writes only its own slot, so no locking is needed. Parallel.For returns
        // only after every iteration ends, so each array is full before the next loop starts.
        Parallel.For(0, source.sections.Count, current =>
        {
            var component = new SegmentedChunk(source.sections[current], options);
            Components[current] = component;
        });
        Parallel.For(0, source.entries.Count, current =>
        {
            var group = new ShapeCollection(source.entries[current], options);
            Groups[current] = group;
        });
        Parallel.For(0, source.links.Count, current =>
        {
            var record = new PatchItem(source.links[current], options);
            Records[current] = record;
        });
    }

    #endregion
}
