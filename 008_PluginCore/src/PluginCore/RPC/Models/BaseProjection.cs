/*
 * Base for camera projections: it stores up, view-point and direction vectors that are fixed at
 * construction. Each subclass supplies its own Type and Name.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models;

[ComVisible(false)]
public abstract class BaseProjection
{
	public enum ProjectionType
	{
		None,
		Perspective,
		Orthogonal
	}

	private readonly Vector3D _cameraViewPoint;

	private readonly Vector3D _cameraDirection;

	private readonly Vector3D _cameraUpVector;

	/// <summary>
	/// A public nullable field that the constructor does not set, so it stays null until a caller
	/// assigns it.
	/// </summary>
	public double? AspectRatio;

	public Vector3D CameraViewPoint => _cameraViewPoint;

	public Vector3D CameraDirection => _cameraDirection;

	public Vector3D CameraUpVector => _cameraUpVector;

	protected abstract ProjectionType Type { get; }

	protected abstract string Name { get; }

	/// <summary>
	/// The parameter order is up, view point, direction, which differs from the property order;
	/// subclasses pass their arguments in this same order.
	/// </summary>
	protected BaseProjection(Vector3D cameraUpVector, Vector3D cameraViewPoint, Vector3D cameraDirection)
	{
		_cameraUpVector = cameraUpVector;
		_cameraViewPoint = cameraViewPoint;
		_cameraDirection = cameraDirection;
	}
}
