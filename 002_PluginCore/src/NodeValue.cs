/// <summary>
/// Plain record of public fields linking an id, a parent, nodes, options and indices; only Buffer
/// starts with a value, new Line2(0).
/// </summary>
internal sealed class NodeValue
{
	public int Id;

	public NodeValue Parent;

	public SpatialNode First;

	public SpatialNode Second;

	public CircularNode Source;

	public PolygonTreeNode Target;

	public Bounds Options;

	public bool IsEnabled;

	public System.Collections.Generic.List<int> Indices;

	public Line2 Buffer = new Line2(0);
}
