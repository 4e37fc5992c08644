/*
 * Orthogonal camera projection: adds a view-to-world scale to the base camera vectors and reports
 * ProjectionType.Orthogonal with the name "Orthogonal".
 */
namespace PluginCore.RPC.Models
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class OrthogonalProjection : BaseProjection
    {
        protected override ProjectionType Type { get => ProjectionType.Orthogonal; }
        protected override string Name { get => "Orthogonal"; }

        /// <summary>
        /// Public and writable, so the scale passed to the constructor can be replaced later.
        /// </summary>
        public double ViewToWorldScale;

        public OrthogonalProjection(Vector3D cameraUpVector, Vector3D cameraViewPoint, Vector3D cameraDirection, double viewToWorldScale) :
            base(cameraUpVector, cameraViewPoint, cameraDirection)
        {
            this.ViewToWorldScale = viewToWorldScale;
        }        
    }
}
