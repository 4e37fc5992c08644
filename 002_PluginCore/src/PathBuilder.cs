/*
 * Collects outline entries for one GlyphShape, indexing each distinct RotatedPoint once and
 * growing a 2D extent around every added position.
 */
using System.Collections.Generic;

#nullable disable
internal sealed class PathBuilder
{
  public GlyphShape Model;
  public List<OwnerVersion> Entries = new List<OwnerVersion>();
  public Bounds2D Extents = new Bounds2D();

  public PathBuilder(GlyphShape a) => this.Model = a;

  public void AddEntry(
    Float2 a,
    RotatedPoint b,
    Dictionary<RotatedPoint, uint> e,
    List<RotatedPoint> @as)
  {
    uint by;
    if (!e.TryGetValue(b, out by))
    {
      by = (uint) e.Count;
      e.Add(b, by);
      @as.Add(b);
    }
    this.Entries.Add(new OwnerVersion(a, by, this.Model.Outline));
    this.Extents.ExpandToInclude((double) a.X, (double) a.Y);
  }
}
