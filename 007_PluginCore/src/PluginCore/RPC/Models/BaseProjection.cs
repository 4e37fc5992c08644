/*
 * Serves as the base for camera projections: it keeps the up, view-point and direction vectors,
 * which are fixed at construction, and leaves the projection kind and name to subclasses.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models
{
  [ComVisible(false)]
  public abstract class BaseProjection
  {
    private readonly Vector3D cameraUpVector;
    private readonly Vector3D cameraViewPoint;
    private readonly Vector3D cameraDirection;
    /// <summary>
    /// Public and nullable, so it can be set after construction and stays null when it is not
    /// known.
    /// </summary>
    public double? AspectRatio;

    protected BaseProjection(Vector3D cameraUpVector, Vector3D cameraViewPoint, Vector3D cameraDirection)
    {
      this.cameraUpVector = cameraUpVector;
      this.cameraViewPoint = cameraViewPoint;
      this.cameraDirection = cameraDirection;
    }

    /// <summary>
    /// Protected, so only this class and its subclasses can read the kind.
    /// </summary>
    protected abstract BaseProjection.ProjectionType Type { get; }

    public Vector3D CameraViewPoint => this.cameraViewPoint;

    public Vector3D CameraDirection => this.cameraDirection;

    public Vector3D CameraUpVector => this.cameraUpVector;

    protected abstract string Name { get; }

    public enum ProjectionType
    {
      None,
      Perspective,
      Orthogonal,
    }
  }
}
