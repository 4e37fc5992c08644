internal sealed class OwnerVersion {

	internal Float2	Owner;
	internal uint	Version;

	public OwnerVersion(Float2 owner, uint version, BoundingBox4 bounds) {

		this.Owner = owner;
		this.Version = version;
	}
}
