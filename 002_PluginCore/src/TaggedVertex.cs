using System;

internal struct TaggedVertex {
	public Vector3 Tag;
	public object Payload;

	public TaggedVertex(Vector3 tag, object payload = null) {
		this.Tag = tag;
		this.Payload = payload;
	}

	/// <summary>
	/// A null Payload prints as an empty string after the tag.
	/// </summary>
	public override string ToString() {
		return String.Format("{0}Ex: {1}", this.Tag, this.Payload);
	}
}
