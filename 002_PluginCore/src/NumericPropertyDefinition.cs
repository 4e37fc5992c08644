/// <summary>
/// Both constructors pass either bounds or a camera frame to LocationBase, then store Length and
/// assign Tolerance again after the base call. Overrides report Descriptor.Numeric and a type name
/// read through StringResolver.
/// </summary>
internal sealed class NumericPropertyDefinition : LocationBase
{
	public double Length;

	public NumericPropertyDefinition(Vector3D min, Vector3D max, Vector3D flags, double? tolerance, double length) : base(min, max, flags, tolerance)
	{
		Length = length;
		Tolerance = tolerance;
	}

	public NumericPropertyDefinition(CameraFrame frame, double? tolerance, double length) : base(frame, tolerance)
	{
		Length = length;
		Tolerance = tolerance;
	}

	#region Overrides of LocationBase

	protected override Descriptor CreateDescriptor()
	{
		return Descriptor.Numeric;
	}

	protected override string GetTypeName()
	{
		return StringResolver.Decode(344113822);
	}

	#endregion
}
