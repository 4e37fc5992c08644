/*
 * A perspective camera projection that adds a field of view to the base camera vectors; no range
 * is enforced on that value.
 */
using PluginCore.RPC.API;
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models
{
    [ComVisible(false)]
    public class PerspectiveProjection : BaseProjection
    {
        public double FieldOfView;

        public PerspectiveProjection(Vector3 cameraUpVector, Vector3 cameraViewPoint, Vector3 cameraDirection, double fieldOfView) : base(cameraUpVector, cameraViewPoint, cameraDirection)
        {
            FieldOfView = fieldOfView;
        }

        /// <summary>
        /// Always Perspective; because it is protected, only code inside the projection hierarchy
        /// can read it.
        /// </summary>
        protected override ProjectionType Type
        {
            get { return ProjectionType.Perspective; }
        }

        protected override string Name
        {
            get { return Strings.ProjectionPerspective; }
        }
    }
}
