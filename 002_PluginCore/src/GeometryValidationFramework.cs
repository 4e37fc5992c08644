/*
 * Wraps a CircularNode in a schedulable entry and orders such entries for sorting: entries whose
 * Next link is set come before unlinked ones, and linked entries are ordered by their node key's
 * dzt value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;

[Version (2), Payload (0)]
internal sealed class ScheduledItem
{
    public CircularNode Item;
    public CircularNode Next;
    public bool IsActive;

    public ScheduledItem (CircularNode a)
    {
        this.Item = a;
        this.Next = null;
        this.IsActive = true;
    }
}

internal struct ItemComparer:IComparer<ScheduledItem>
{
    [Version (2)]
    public int Compare ( ScheduledItem a, ScheduledItem b)
    {
        // A null on either side is reported as a tie rather than throwing.
        if ( ( a == null) ||
        ( b == null))
        {
            return ( 0);
        }
        // An entry with no Next sorts after any entry that has one, and two unlinked entries tie.
        if ( a.Next == null)
        {
            if ( ( b.Next != null))
            {
                return ( 1);
            }
            return ( 0);
        }
        if ( ( b.Next == null))
        {
            return ( -1);
        }
        return ( a.Item.Key.dzt.CompareTo ( b.Item.Key.dzt));
    }
}
