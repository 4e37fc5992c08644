internal sealed class PatchItem : ViewScale {
	public byte[] Data;
	public Vector33[] LocalVertices;
	public int[] Indices;
	public Float2[] Channels;
	public EdgeKind Material;
	/// <summary>
	/// Index, channel and data arrays are shared with the package, not copied.
	/// </summary>
	public PatchItem (UploadPackage package, Point2D2 origin) : base(package.header, origin, 1000) {
		this.Data = package.data;
		this.LocalVertices = new Vector33[package.attachments.Length];
		for (int i = 0; i<LocalVertices.Length; i++) {
			// Vertices are stored relative to the header's minimum corner in X and Y; Z is left
			// unchanged.
			LocalVertices[i] = (package.attachments[i] - (new Vector33((float)(package.header.Min.X), (float)(package.header.Min.Y), 0f)));
		}
		this.Indices = package.indexes;
		this.Channels = package.shapes;
		this.Material = package.footer;
	}
}
