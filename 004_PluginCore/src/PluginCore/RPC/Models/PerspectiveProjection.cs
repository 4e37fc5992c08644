/*
 * A projection whose type is Perspective. On top of the base camera vectors it adds a
 * field-of-view value, which is passed to the constructor and stored in a public field.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models
{
    [ComVisible(false)]
    public class PerspectiveProjection : BaseProjection
    {
        /// <summary>
        /// This is a public field with no range check, so callers can reassign it after
        /// construction.
        /// </summary>
        public double FieldOfView;

        public PerspectiveProjection(SpatialVector cameraUpVector, SpatialVector cameraViewPoint, SpatialVector cameraDirection, double fieldOfView) : base(cameraUpVector, cameraViewPoint, cameraDirection)
        {
            FieldOfView = fieldOfView;
        }

        protected override ProjectionType Type => ProjectionType.Perspective;

        protected override string Name => "Perspective";
    }
}
