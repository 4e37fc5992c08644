/*
 * Orthogonal camera: passes the three camera vectors to the base and adds a view-to-world scale,
 * with Type fixed to Orthogonal.
 */
using System.Runtime;
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models;

[ComVisible(false)]
public class OrthogonalProjection : BaseProjection
{
	public double ViewToWorldScale;

	public OrthogonalProjection(Vector3 cameraUpVector, Vector3 cameraViewPoint, Vector3 cameraDirection, double viewToWorldScale)
		: base(cameraUpVector, cameraViewPoint, cameraDirection)
	{
		ViewToWorldScale = viewToWorldScale;
	}

	protected override ProjectionType Type
	{
		get
		{
			return ProjectionType.Orthogonal;
		}
	}

	protected override string Name
	{
		// Returns a resource string looked up by a fixed numeric key.
		get
		{
			return ResourceStrings.hws(446024885);
		}
	}
}
