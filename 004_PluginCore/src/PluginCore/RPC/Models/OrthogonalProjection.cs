/*
 * A projection whose type is Orthogonal. On top of the base camera vectors it adds a view-to-world
 * scale, which is passed to the constructor and stored in a public field.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models
{
    [ComVisible(false)]
    public class OrthogonalProjection : BaseProjection
    {
        public double ViewToWorldScale;

        public OrthogonalProjection(SpatialVector cameraUpVector, SpatialVector cameraViewPoint, SpatialVector cameraDirection, double viewToWorldScale) : base(cameraUpVector, cameraViewPoint, cameraDirection)
        {
            ViewToWorldScale = viewToWorldScale;
        }

        protected override ProjectionType Type => ProjectionType.Orthogonal;

        protected override string Name => "Orthogonal";
    }
}
