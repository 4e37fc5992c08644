/*
 * Bundles three lists of one item type, each null until assigned.
 */
using System.Collections.Generic;

internal sealed class GroupedLists<T>
{
    public List<T> Primary;
    public List<T> Secondary;
    public List<T> Tertiary;
}
