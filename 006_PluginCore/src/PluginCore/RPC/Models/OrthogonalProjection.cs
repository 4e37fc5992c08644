/*
 * An orthogonal camera projection that adds a view-to-world scale to the base camera vectors; its
 * kind and name come from fixed overrides.
 */
using PluginCore.RPC.API;
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models
{
    [ComVisible(false)]
    public class OrthogonalProjection : BaseProjection
    {
        public double ViewToWorldScale;

        public OrthogonalProjection(Vector3 cameraUpVector, Vector3 cameraViewPoint, Vector3 cameraDirection, double viewToWorldScale) : base(cameraUpVector, cameraViewPoint, cameraDirection)
        {
            ViewToWorldScale = viewToWorldScale;
        }

        protected override ProjectionType Type
        {
            get { return ProjectionType.Orthogonal; }
        }

        protected override string Name
        {
            // The name comes from Strings.ProjectionOrthogonal rather than from a literal in this
            // class.
            get { return Strings.ProjectionOrthogonal; }
        }
    }
}
