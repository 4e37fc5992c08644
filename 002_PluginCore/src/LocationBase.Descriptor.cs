internal abstract partial class LocationBase
{
	/// <summary>
	/// The kind of camera a location describes: a perspective one with a field of view (Numeric)
	/// or an orthographic one.
	/// </summary>
	public enum Descriptor
	{
		Numeric,
		Orthographic
	}
}
