/*
 * A projection that adds a view-to-world scale and fixes Type to Orthogonal.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models;

[ComVisible(false)]
public class OrthogonalProjection : BaseProjection
{
	public double ViewToWorldScale;

	protected override ProjectionType Type => ProjectionType.Orthogonal;

	/// <summary>
	/// Its Name string comes from a different constant than PerspectiveProjection uses.
	/// </summary>
	protected override string Name => Strings.fbt(-144791430);

	public OrthogonalProjection(Vector3D cameraUpVector, Vector3D cameraViewPoint, Vector3D cameraDirection, double viewToWorldScale)
		: base(cameraUpVector, cameraViewPoint, cameraDirection)
	{
		ViewToWorldScale = viewToWorldScale;
	}
}
