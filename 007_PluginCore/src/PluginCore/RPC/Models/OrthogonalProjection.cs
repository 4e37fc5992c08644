/*
 * Orthogonal camera projection: passes the three camera vectors to the base class and adds a
 * view-to-world scale.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models
{
  [ComVisible(false)]
  public class OrthogonalProjection : BaseProjection
  {
    public double ViewToWorldScale;

    public OrthogonalProjection(
      Vector3D cameraUpVector,
      Vector3D cameraViewPoint,
      Vector3D cameraDirection,
      double viewToWorldScale)
      : base(cameraUpVector, cameraViewPoint, cameraDirection)
    {
      this.ViewToWorldScale = viewToWorldScale;
    }

    protected override BaseProjection.ProjectionType Type
    {
      get => BaseProjection.ProjectionType.Orthogonal;
    }

    /// <summary>
    /// The name comes from a resource lookup by numeric key each time it is read.
    /// </summary>
    protected override string Name => ResourceDecoder.GetString(1125832700);
  }
}
