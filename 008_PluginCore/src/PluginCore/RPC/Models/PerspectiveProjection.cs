/*
 * A projection that adds a field of view and fixes Type to Perspective.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models;

[ComVisible(false)]
public class PerspectiveProjection : BaseProjection
{
	/// <summary>
	/// Stored as given; neither its unit nor its range is checked.
	/// </summary>
	public double FieldOfView;

	protected override ProjectionType Type => ProjectionType.Perspective;

	protected override string Name => Strings.fbt(-144791529);

	public PerspectiveProjection(Vector3D cameraUpVector, Vector3D cameraViewPoint, Vector3D cameraDirection, double fieldOfView)
		: base(cameraUpVector, cameraViewPoint, cameraDirection)
	{
		FieldOfView = fieldOfView;
	}
}
