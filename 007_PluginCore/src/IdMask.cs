/// <summary>
/// Holds an integer Id, with MaxValue a static read-only bound for all instances.
/// </summary>
internal struct IdMask
{
	internal int Id;
	public static readonly int MaxValue = 0x0fffffff;
}
