/*
 * Orthogonal camera that adds a view-to-world scale to the base camera vectors and reports its
 * type as Orthogonal.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models
{
	[ComVisible(false)]
	public class OrthogonalProjection : BaseProjection
	{
		public double ViewToWorldScale;

		protected override BaseProjection.ProjectionType Type => BaseProjection.ProjectionType.Orthogonal;

		/// <summary>
		/// The name comes from a lookup in the shared string table.
		/// </summary>
		protected override string Name => StringTable.cxg(-417491489);

		public OrthogonalProjection(Point3D cameraUpVector, Point3D cameraViewPoint, Point3D cameraDirection, double viewToWorldScale)
			: base(cameraUpVector, cameraViewPoint, cameraDirection)
		{
			ViewToWorldScale = viewToWorldScale;
		}
	}
}
