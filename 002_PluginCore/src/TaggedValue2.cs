using System;

internal struct TaggedValue2 {
	public Vector3 Tag;
	public object Payload;

	public TaggedValue2(Vector3 tag, object payload = null) {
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
