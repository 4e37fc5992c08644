/*
 * An abstract camera description shared by the perspective and orthogonal projections. The
 * constructor stores the up vector, view point and direction in readonly fields, and read-only
 * properties expose them. Each subclass supplies its projection type and name.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models
{
    [ComVisible(false)]
    public abstract class BaseProjection
    {
        private readonly SpatialVector _cameraViewPoint;
        private readonly SpatialVector _cameraDirection;
        private readonly SpatialVector _cameraUpVector;
        /// <summary>
        /// The aspect ratio is public, mutable and nullable. The constructor does not set it, so it
        /// stays null until a caller assigns it.
        /// </summary>
        public double? AspectRatio;

        protected BaseProjection(SpatialVector cameraUpVector, SpatialVector cameraViewPoint, SpatialVector cameraDirection)
        {
            _cameraUpVector = cameraUpVector;
            _cameraViewPoint = cameraViewPoint;
            _cameraDirection = cameraDirection;
        }

        /// <summary>
        /// Type and Name are protected, so only derived classes can read them. Callers outside the
        /// hierarchy cannot see them.
        /// </summary>
        protected abstract ProjectionType Type { get; }

        protected abstract string Name { get; }

        public SpatialVector CameraViewPoint => _cameraViewPoint;

        public SpatialVector CameraDirection => _cameraDirection;

        public SpatialVector CameraUpVector => _cameraUpVector;

        public enum ProjectionType
        {
            None = 0,
            Perspective = 1,
            Orthogonal = 2
        }
    }
}
