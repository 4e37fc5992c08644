/*
 * Perspective camera that adds a field of view to the base camera vectors and reports its type as
 * Perspective.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models
{
	[ComVisible(false)]
	public class PerspectiveProjection : BaseProjection
	{
		public double FieldOfView;

		protected override BaseProjection.ProjectionType Type => BaseProjection.ProjectionType.Perspective;

		protected override string Name => StringTable.cxg(-417491680);

		public PerspectiveProjection(Point3D cameraUpVector, Point3D cameraViewPoint, Point3D cameraDirection, double fieldOfView)
			: base(cameraUpVector, cameraViewPoint, cameraDirection)
		{
			// A public field, so it can change after construction, unlike the base camera vectors.
			FieldOfView = fieldOfView;
		}
	}
}
