/*
 * Base for camera projections: it fixes a view point, a direction and an up vector at
 * construction, while each subclass supplies its projection kind and name.
 */
using System.Runtime;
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

	private readonly Vector3 viewPoint;

	private readonly Vector3 direction;

	private readonly Vector3 upVector;

	/// <summary>
	/// Unlike the read-only camera vectors, this is a public mutable field that stays null until a
	/// caller sets it.
	/// </summary>
	public double? AspectRatio;

	protected abstract ProjectionType Type { get; }

	protected abstract string Name { get; }

	public Vector3 CameraViewPoint
	{
		get
		{
			return viewPoint;
		}
	}

	public Vector3 CameraDirection
	{
		get
		{
			return direction;
		}
	}

	public Vector3 CameraUpVector
	{
		get
		{
			return upVector;
		}
	}

	/// <summary>
	/// Parameters come up vector first, not in the order of the properties above, so swapped
	/// arguments still compile but describe the wrong camera.
	/// </summary>
	protected BaseProjection(Vector3 cameraUpVector, Vector3 cameraViewPoint, Vector3 cameraDirection)
	{
		upVector = cameraUpVector;
		viewPoint = cameraViewPoint;
		direction = cameraDirection;
	}
}
