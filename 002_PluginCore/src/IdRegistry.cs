/*
 * Gives each integer key a sequential id on first request and keeps it, with a mode in the top
 * eight bits and the id in the low 24.
 */
using System.Linq;
using System.Collections.Generic;

[System.Runtime.InteropServices.ComVisible(false)]
public sealed class IdRegistry
{
    private const int LastModeMask = 0xFFFFFF;

    private Dictionary<int, int> Table = new Dictionary<int, int>();
    private int Increment = 1;
    public IdRegistry() { }

    public int GetEntryCount() => this.Table.Count;

    /// <summary>
    /// Max throws on an empty table.
    /// </summary>
    public int GetMaxValue() => this.Table.Values.Max(x => x & LastModeMask);

    public bool TryGetId(int key, out int value, bool includeMode)
    {
        if (!Table.TryGetValue(key, out value)) return false;
        if (!includeMode) value = value & LastModeMask;
        return true;
    }

    public int GetOrAssignId(int key, bool includeMode)
    {
        if (!this.Table.ContainsKey(key))
        {
            var value = 0;
            // The mode is always zero here, so the first new key stores 1 and the second stores 2.
            this.Table[key] = value << 24 | (Increment++ & LastModeMask);
        }

        return includeMode ? this.Table[key] : this.Table[key] & LastModeMask;
    }
}
