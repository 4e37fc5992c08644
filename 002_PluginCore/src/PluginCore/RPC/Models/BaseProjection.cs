/*
 * Shared base for camera projections: it keeps the viewpoint, direction and up vector, set once
 * through the constructor, while each subclass fixes its own Type and Name.
 */
namespace PluginCore.RPC.Models
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class BaseProjection
    {
        protected abstract ProjectionType Type { get; }
        protected abstract string Name { get; }

        public enum ProjectionType
        {
            None = 0,
            Perspective = 1,
            Orthogonal = 2
        };

        private readonly Vector3D _cameraViewPoint;
        private readonly Vector3D _cameraDirection;
        private readonly Vector3D _cameraUpVector;


        /// <summary>
        /// Public and set by no constructor, so it stays null until a caller assigns it.
        /// </summary>
        public double? AspectRatio;

        /// <summary>
        /// Parameter order is up vector, viewpoint, direction, unlike the field order above; all
        /// three share one type, so swapped arguments still compile but mix the vectors.
        /// </summary>
        protected BaseProjection(Vector3D cameraUpVector, Vector3D cameraViewPoint, Vector3D cameraDirection)
        {
            this._cameraUpVector = cameraUpVector;
            this._cameraViewPoint = cameraViewPoint;
            this._cameraDirection = cameraDirection;
        }

        public Vector3D CameraViewPoint
        {
            get
            {
                return _cameraViewPoint;
            }
        }

        public Vector3D CameraDirection
        {
            get
            {
                return _cameraDirection;
            }
        }

        public Vector3D CameraUpVector
        {
            get
            {
                return _cameraUpVector;
            }
        }
    }
}
