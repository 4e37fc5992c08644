/*
 * Gives each Revit element a compact sequential number, keyed by the element's integer id, and
 * packs a small category code into the top eight bits of the stored value. GetOrAssignId creates
 * entries, while the other methods only read them, and callers choose between the packed value and
 * the low 24-bit number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

public sealed class ElementIdMap
{
    private Dictionary<int, int> ids = new Dictionary<int, int>();
    private int nextId = 1;

    public ElementIdMap()
    {
    }

    public int Count()
    {
        return ids.Count;
    }

    public int MaxId()
    {
        // The mask drops the category bits, so this is the largest sequential number. Max throws
        // when the map is empty.
        return ids.Values.Max(v => v & 0xFFFFFF);
    }

    public bool TryGetId(Autodesk.Revit.DB.Element element, out int position, bool wantCategory)
    {
        if (ids.TryGetValue(element.Id.IntegerValue, out position))
        {
            if (!wantCategory) position &= 0xFFFFFF;
            return true;
        }
        return false;
    }

    public int GetOrAssignId(Autodesk.Revit.DB.Element element, bool wantCategory)
    {
        int elementId = element.Id.IntegerValue;
        if (!ids.ContainsKey(elementId))
        {
            int categoryId = 0;
            var category = element.Category;
            if (category != null)
            {
                var cname = category.Name.ToLower();
                if (cname.Contains(StringTable.cxg(-417516715)))
                    categoryId = 1;
                // This test runs after the first one, so a name that matches both gets code 2.
                if (cname.Contains(StringTable.cxg(-417528138)))
                    categoryId = 2;
            }

            // Example: the third new element with code 2 stores (3 & 0xFFFFFF) | (2 << 24) =
            // 0x02000003.
            ids[elementId] = ((nextId++ & 0xFFFFFF) | (categoryId << 24));
        }

        if (wantCategory)
            return ids[elementId];
        else
            return ids[elementId] & 0xFFFFFF;
    }
}
