/// <summary>
/// Holds a model payload's data, indices, channels and kind, with each vertex shifted by the
/// header's minimum X and Y so that coordinates start at zero, leaving Z unchanged.
/// </summary>
internal sealed class PatchItem : ViewScale {
	public byte[] Data;
	public FloatVector3[] LocalVertices;
	public int[] Indices;
	public Float2[] Channels;
	public EdgeKind Material;
	public PatchItem (ModelPayload package, Double2 origin) : base(package.header, origin, 1000) {
		this.Data = package.rawData;
		this.LocalVertices = new FloatVector3[package.items.Length];
		for (int i = 0; i<LocalVertices.Length; i++) {
			LocalVertices[i] = (package.items[i] - (new FloatVector3((float)(package.header.Min.X), (float)(package.header.Min.Y), 0f)));
		}
		this.Indices = package.indices;
		this.Channels = package.entries;
		this.Material = package.metadata;
	}
}
