namespace PluginCore.RPC.Models
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class BaseProjection
    {
        /// <summary>
        /// Protected, so callers cannot read the kind or name. Only subclasses supply them.
        /// </summary>
        protected abstract ProjectionType Type { get; }
        protected abstract string Name { get; }

        public enum ProjectionType
        {
            None = 0,
            Perspective = 1,
            Orthogonal = 2
        };

        private readonly Vector32 _cameraViewPoint;
        private readonly Vector32 _cameraDirection;
        private readonly Vector32 _cameraUpVector;


        /// <summary>
        /// Public mutable field, where null means no aspect ratio was given.
        /// </summary>
        public double? AspectRatio;

        /// <summary>
        /// Parameters come in the order up vector, view point, direction, which differs from the
        /// property order. A swap still compiles.
        /// </summary>
        protected BaseProjection(Vector32 cameraUpVector, Vector32 cameraViewPoint, Vector32 cameraDirection)
        {
            this._cameraUpVector = cameraUpVector;
            this._cameraViewPoint = cameraViewPoint;
            this._cameraDirection = cameraDirection;
        }

        public Vector32 CameraViewPoint
        {
            get
            {
                return _cameraViewPoint;
            }
        }

        public Vector32 CameraDirection
        {
            get
            {
                return _cameraDirection;
            }
        }

        public Vector32 CameraUpVector
        {
            get
            {
                return _cameraUpVector;
            }
        }
    }
}
