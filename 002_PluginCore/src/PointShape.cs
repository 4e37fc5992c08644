/*
 * Represents a single point element that can be moved, scaled, measured for bounds and
 * round-tripped through XML. It contributes no line geometry.
 */
using System.Collections.Generic;

internal sealed class PointShape : SheetElement {
	public Double2 Position;
	public PointShape (Double2 position) {
		this.Position = position;
	}
	public override string ToString () {
		return ((StringResolver.Decode(344110189) + this.Position.X.ToString()) + StringResolver.Decode(344073742)) + this.Position.Y.ToString();
	}
	public override void SetPoint (Double2 offset) {
		this.Position += offset;
	}
	public override void SetScale (double scale) {
		// Scaling multiplies the coordinates, so it is relative to the coordinate origin, not to
		// any other point.
		this.Position *= scale;
	}
	public override void FillBounds (Bounds2D bounds) {
		bounds.ExpandToInclude(this.Position);
	}
	public override void CollectGeometry (ref List<Double2> points, ref List<int> indices, Bounds2D bounds) {}
	public override System.Xml.Linq.XElement ToXml (bool includeDepth) {
		// When includeDepth is false, the null entry adds no attribute to the element.
		return new System.Xml.Linq.XElement((System.Xml.Linq.XName)StringResolver.Decode(344110429), (new object[]{(new System.Xml.Linq.XAttribute((System.Xml.Linq.XName)StringResolver.Decode(344066242), this.Position.ToString())), includeDepth ? (new System.Xml.Linq.XAttribute((System.Xml.Linq.XName)StringResolver.Decode(344107640), this.Depth.ToString())) : null}));
	}
	internal static PointShape FromXml (System.Xml.Linq.XElement element) {
		// Reads the same attribute that ToXml writes the position into, so depth is not restored.
		return new PointShape(Double2.Parse(element.Attribute((System.Xml.Linq.XName)StringResolver.Decode(344066242)).Value));
	}
}
