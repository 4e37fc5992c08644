/*
 * Perspective camera: passes the three camera vectors to the base and adds a field of view, with
 * Type fixed to Perspective.
 */
using System.Runtime;
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models;

[ComVisible(false)]
public class PerspectiveProjection : BaseProjection
{
	/// <summary>
	/// A public field, so it can change after construction, unlike the base's read-only camera
	/// vectors.
	/// </summary>
	public double FieldOfView;

	public PerspectiveProjection(Vector3 cameraUpVector, Vector3 cameraViewPoint, Vector3 cameraDirection, double fieldOfView)
		: base(cameraUpVector, cameraViewPoint, cameraDirection)
	{
		FieldOfView = fieldOfView;
	}

	protected override ProjectionType Type
	{
		get
		{
			return ProjectionType.Perspective;
		}
	}

	protected override string Name
	{
		get
		{
			return ResourceStrings.hws(446024778);
		}
	}
}
