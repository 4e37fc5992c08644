/*
 * Perspective camera projection: passes the three camera vectors to the base class and adds a
 * field of view.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models
{
  [ComVisible(false)]
  public class PerspectiveProjection : BaseProjection
  {
    /// <summary>
    /// Public and mutable, unlike the base camera vectors, which are fixed at construction.
    /// </summary>
    public double FieldOfView;

    public PerspectiveProjection(
      Vector3D cameraUpVector,
      Vector3D cameraViewPoint,
      Vector3D cameraDirection,
      double fieldOfView)
      : base(cameraUpVector, cameraViewPoint, cameraDirection)
    {
      this.FieldOfView = fieldOfView;
    }

    protected override BaseProjection.ProjectionType Type
    {
      get => BaseProjection.ProjectionType.Perspective;
    }

    /// <summary>
    /// The name comes from a resource lookup by numeric key on each read.
    /// </summary>
    protected override string Name => ResourceDecoder.GetString(1125832593);
  }
}
