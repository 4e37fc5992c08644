/*
 * Holds two reusable lists that CacheLoader.FilterNonrelateds fills from a log list, options and a
 * flag; Reset empties both so one instance can be refilled.
 */
using System.Collections.Generic;

internal sealed class CacheBuffers
{
    internal readonly List<PageEntry> entries;

    internal readonly List<PageTag> labels;

    public CacheBuffers()
    {
        entries = new List<PageEntry>();
        labels = new List<PageTag>();
    }

    public void Reset()
    {
        entries.Clear();
        labels.Clear();
    }

    public void Populate(BuildingLogList home, CacheOptions wall, bool includeRuleModelLine)
    {
        CacheLoader.FilterNonrelateds(home, wall, includeRuleModelLine, entries, labels);
    }
}
