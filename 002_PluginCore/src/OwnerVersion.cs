internal sealed class OwnerVersion {

	internal Float2	Owner;
	internal uint	Version;

	public OwnerVersion(Float2 owner, uint version, Bounds2D bounds) {

		this.Owner = owner;
		this.Version = version;
	}
}
