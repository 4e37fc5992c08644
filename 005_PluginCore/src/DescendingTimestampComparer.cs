using System.Collections.Generic;

/// <summary>
/// Orders page entries from newest to oldest.
/// </summary>
struct DescendingTimestampComparer : IComparer<PageEntry>
{
    /// <summary>
    /// y is compared against x to reverse the order, so larger timestamps sort first.
    /// </summary>
    public int Compare(PageEntry x, PageEntry y)
    {
        long timestamp = y.Source.Info.Timestamp;
        return timestamp.CompareTo(x.Source.Info.Timestamp);
    }
}
