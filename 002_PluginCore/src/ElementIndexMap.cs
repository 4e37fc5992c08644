/*
 * Assigns each Revit element, keyed by its integer id, a sequential number starting at 1, and
 * packs a category kind into the top byte of the stored value. GetOrAddIndex fills the map, while
 * TryGetIndex and GetMaxIndex read it; any of them can strip the kind bits by masking with
 * 0xffffff.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

public sealed class ElementIndexMap
{
    public int CountEntries()
    {
        return indices.Count;
    }

    private System.Collections.Generic.Dictionary<int, int>
        indices = new System.Collections.Generic.Dictionary<int, int>();
    private int nextIndex = 1;

    public int GetMaxIndex()
    {
        // Needs at least one entry, because Max throws InvalidOperationException on an empty map.
        return indices.Values.Max((val) => { return val & 0xffffff; });
    }

    public bool TryGetIndex(Autodesk.Revit.DB.Element element, out int index, bool withFlags)
    {
        if (!indices.TryGetValue(element.Id.IntegerValue, out index))
            return false;
        if (!withFlags)
            index &= 0xffffff;
        return true;
    }

    public int GetOrAddIndex(Autodesk.Revit.DB.Element element, bool withFlags)
    {
        int id = element.Id.IntegerValue;
        if (!indices.ContainsKey(id))
        {
            int kind = 0;
            Autodesk.Revit.DB.Category category = element.Category;
            if (category != null)
            {
                string name = category.Name.ToLower();
                if (name.Contains(StringResolver.Decode(344089835)))
                    kind = 1;
                // This test runs after the first one, so kind 2 wins when the name matches both
                // strings.
                if (name.Contains(StringResolver.Decode(344084744)))
                    kind = 2;
            }

            // The low 24 bits hold the number and bits 24 and up hold the kind. For example,
            // number 5 with kind 2 stores 5 | 0x2000000 = 33554437.
            indices[id] = (nextIndex++ & 0xffffff) | (kind << 24);
        }

        return withFlags ? indices[id] : indices[id] & 0xffffff;
    }
}
