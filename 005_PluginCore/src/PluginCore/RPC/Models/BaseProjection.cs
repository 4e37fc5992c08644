/*
 * Abstract camera description used by the perspective and orthogonal projections. The view point,
 * direction and up vector are fixed at construction through read-only fields, while AspectRatio
 * remains a public, nullable, mutable field.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models
{
	[ComVisible(false)]
	public abstract class BaseProjection
	{
		public enum ProjectionType
		{
			None,
			Perspective,
			Orthogonal
		}

		private readonly Point3D cameraViewPoint;

		private readonly Point3D cameraDirection;

		private readonly Point3D cameraUpVector;

		/// <summary>
		/// Null means no aspect ratio was supplied, because the constructor never sets it.
		/// </summary>
		public double? AspectRatio;

		protected abstract string Name { get; }

		protected abstract ProjectionType Type { get; }

		public Point3D CameraViewPoint => cameraViewPoint;

		public Point3D CameraDirection => cameraDirection;

		public Point3D CameraUpVector => cameraUpVector;

		/// <summary>
		/// The up vector comes first here, ahead of the view point and direction.
		/// </summary>
		protected BaseProjection(Point3D cameraUpVector, Point3D cameraViewPoint, Point3D cameraDirection)
		{
			this.cameraUpVector = cameraUpVector;
			this.cameraViewPoint = cameraViewPoint;
			this.cameraDirection = cameraDirection;
		}
	}
}
