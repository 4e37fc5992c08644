using System.Runtime.InteropServices;

/// <summary>
/// Four-component single-precision vector, the float counterpart of Vector4D as FloatVector3 is of
/// Vector3D.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct Vector4
{
	public float X;

	public float Y;

	public float Z;

	public float W;

	public Vector4(float x, float y, float z, float w)
	{
		X = x;
		Y = y;
		Z = z;
		W = w;
	}
}
