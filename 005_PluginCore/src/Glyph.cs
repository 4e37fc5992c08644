/// <summary>
/// Pairs a ConnectionInfo with one IntPoint2 per collector face, each built from the face's
/// vertices and hole flag, the collector's extents and the base class's Scale.
/// </summary>
internal sealed class Glyph : ScaleCalculator
{
	public ConnectionInfo Source;

	public IntPoint2[] Segments;

	public Glyph(ConnectionInfo source, VertexCollector collector, Double2 origin) : base(collector.extents, origin, 1000)
	{
		this.Source = source;
		this.Segments = new IntPoint2[collector.faces.Count];
		for (int num = 0; num < this.Segments.Length; num++)
		{
			this.Segments[num] = new IntPoint2(collector.faces[num].Vertices, collector.extents, this.Scale, collector.faces[num].IsHole);
		}
	}
}
