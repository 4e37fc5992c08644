internal abstract partial class LocationBase
{
	/// <summary>
	/// The frame is built with primary, secondary, origin, which is a different order from the
	/// constructor's parameters.
	/// </summary>
	private readonly CameraFrame frame;

	public double? Tolerance;

	protected LocationBase(Vector3D origin, Vector3D primary, Vector3D secondary, double? tolerance)
	{
		frame = new CameraFrame(primary, secondary, origin);
		Tolerance = tolerance;
	}

	protected LocationBase(CameraFrame cameraFrame, double? tolerance)
	{
		frame = cameraFrame;
		Tolerance = tolerance;
	}

	public CameraFrame GetLocation()
	{
		return frame;
	}

	/// <summary>
	/// The three getters return the first, second and third vertices of the stored frame.
	/// </summary>
	public Vector3D GetPrimaryValue()
	{
		return GetLocation().FirstVertex();
	}

	public Vector3D GetSecondaryValue()
	{
		return GetLocation().SecondVertex();
	}

	public Vector3D GetTertiaryValue()
	{
		return GetLocation().ThirdVertex();
	}

	/// <summary>
	/// Each concrete subclass supplies its own descriptor and type name.
	/// </summary>
	protected abstract Descriptor CreateDescriptor();

	protected abstract string GetTypeName();
}
