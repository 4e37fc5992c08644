/*
 * Vector22 list that joins each cell's Describe(a) text into one string.
 */
using System.Collections.Generic;

#nullable disable
internal sealed class FixedCellList : List<Vector22>
{
  public FixedCellList()
  {
  }

  /// <summary>Rect2.ToPolygon sizes its four corners up front.</summary>
  public FixedCellList(int capacity) : base(capacity)
  {
  }

  public string JoinFixed(int a)
  {
    string empty = string.Empty;
    // The separator follows every cell, the last included, and an empty list yields an empty
    // string.
    foreach (Vector22 cell in (List<Vector22>) this)
      empty = empty + cell.Describe(a) + StringResolver.Decode(344073742);
    return empty;
  }
}
