using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

/// <summary>
/// Maps a key to a sequential id kept in the low 24 bits, with the top 8 bits reserved for flags.
/// </summary>
[ComVisible(false)]
public sealed class ObjectIdMap
{
    private Dictionary<int, int> ids = new Dictionary<int, int>();

    private int nextId = 1;

    public ObjectIdMap()
    {
    }

    public int Count()
    {
        return ids.Count;
    }

    /// <summary>
    /// Takes the largest id with the flag byte masked off; throws on an empty map, because Max has
    /// no elements to compare.
    /// </summary>
    public int MaxValue()
    {
        return ids.Values.Max(value => value & 16777215);
    }

    /// <summary>
    /// When raw is false the flag byte is stripped, so 0x05000007 comes back as 7.
    /// </summary>
    public bool TryGetMasked(int key, out int value, bool raw)
    {
        if (ids.TryGetValue(key, out value))
        {
            if (!raw)
            {
                value = value & 16777215;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Registering the same key again returns its existing id and does not advance the counter; ids
    /// start at 1 and follow insertion order.
    /// </summary>
    public int Register(int key, bool raw)
    {
        if (!ids.ContainsKey(key))
        {
            int flags = 0;
            int id = nextId;
            nextId = id + 1;
            // With flags at zero this stores the bare id; past 16777215 ids wrap into the low 24
            // bits and can repeat.
            ids[key] = id & 16777215 | flags << 24;
        }
        if (raw)
        {
            return ids[key];
        }
        return ids[key] & 16777215;
    }
}
