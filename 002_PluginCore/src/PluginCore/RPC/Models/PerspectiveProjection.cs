/*
 * Perspective camera projection: adds a field of view to the base camera vectors and reports
 * ProjectionType.Perspective.
 */
namespace PluginCore.RPC.Models
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class PerspectiveProjection : BaseProjection
	{
        protected override ProjectionType Type { get => ProjectionType.Perspective; }
        protected override string Name { get => "Perspective"; }

        /// <summary>
        /// Set by the constructor but public, so callers may overwrite it afterwards.
        /// </summary>
        public double FieldOfView;

        public PerspectiveProjection(Vector3D cameraUpVector, Vector3D cameraViewPoint, Vector3D cameraDirection, double fieldOfView) :
            base(cameraUpVector, cameraViewPoint, cameraDirection)
        {
            this.FieldOfView = fieldOfView;
        }        
	}
}
