using System.Collections.Generic;
using System.Xml.Linq;

/// <summary>
/// Base for drawing elements read from XML; bounds are computed lazily and cached.
/// </summary>
public abstract class SheetElement
{
    private protected Bounds2D Bounds;

    public int Order;
    public int Depth;
    public uint? GroupId;

    public abstract void SetPoint(Double2 offset);
    public abstract void SetScale(double factor);

    public abstract void FillBounds(Bounds2D box);
    public abstract void CollectGeometry(ref List<Double2> verts, ref List<int> inds, Bounds2D box);

    public abstract XElement ToXml(bool extendeddFormat);

    /// <summary>
    /// Bounds are filled once and reused; ResetBounds must be called after a change to the geometry
    /// so the next call recomputes them.
    /// </summary>
    public void ContributeBounds(Bounds2D rBox)
    {
        if (Bounds == null)
        {
            Bounds = new Bounds2D();
            FillBounds(Bounds);
        }
        rBox.ExpandToInclude(Bounds);
    }

    public void ResetBounds()
    {
        Bounds = null;
    }

    /// <summary>
    /// Maps an XML element name to its element type; unknown names and non-element nodes give null,
    /// so callers must skip nulls.
    /// </summary>
    public static SheetElement ParseElement(XElement el, int depth)
    {
        if (el.NodeType != System.Xml.XmlNodeType.Element) return null;
        var nameStr = el.Name.LocalName;
        if (nameStr == StringResolver.Decode(344110369)) return ArcShape.FromXml(el, depth);
        if (nameStr == StringResolver.Decode(344110383)) return EllipticArc.FromXml(el, depth);
        if (nameStr == StringResolver.Decode(344110429)) return PointShape.FromXml(el);
        if (nameStr == StringResolver.Decode(344089688)) return LineShape.FromXml(el, depth);
        if (nameStr == StringResolver.Decode(344110414)) return LineSegment.FromXml(el);
        if (nameStr == StringResolver.Decode(344110456)) return NodeGroup.FromXml(el, depth);
        if (nameStr == StringResolver.Decode(344088258)) return Glyph.FromXml(el, depth);
        if (nameStr == StringResolver.Decode(344110441)) return LabelItem.FromXml(el, depth);
        if (nameStr == StringResolver.Decode(344108681)) return MapRegion.FromXml(el, depth);
        if (nameStr == StringResolver.Decode(344110630)) return FileAttachment.FromXml(el);
        if (nameStr == StringResolver.Decode(344110486)) return CubicBezier.FromXml(el, depth);

        return null;
    }
}
