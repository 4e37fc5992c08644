/*
 * Shared camera state for projections. The view point, direction and up vector are fixed at
 * construction, and the aspect ratio is an optional value that can change later. Subclasses supply
 * their projection kind and display name.
 */
using PluginCore.RPC.API;
using System;
using System.Runtime.InteropServices;

namespace PluginCore.RPC.Models
{
    [ComVisible(false)]
    public abstract class BaseProjection
    {
        private readonly Vector3 cameraViewPoint;
        private readonly Vector3 cameraDirection;
        private readonly Vector3 cameraUpVector;

        /// <summary>
        /// The parameters arrive as up vector, view point, then direction, which differs from the
        /// field order; derived constructors pass them in this order.
        /// </summary>
        protected BaseProjection(Vector3 cameraUpVector, Vector3 cameraViewPoint, Vector3 cameraDirection)
        {
            this.cameraUpVector = cameraUpVector;
            this.cameraViewPoint = cameraViewPoint;
            this.cameraDirection = cameraDirection;
        }

        /// <summary>
        /// A public nullable field that stays null unless a caller sets it.
        /// </summary>
        public double? AspectRatio;

        public Vector3 CameraViewPoint
        {
            get => cameraViewPoint;
        }

        public Vector3 CameraDirection
        {
            get => cameraDirection;
        }

        public Vector3 CameraUpVector
        {
            get => cameraUpVector;
        }

        public enum ProjectionType
        {
            None, Perspective, Orthogonal
        }

        protected abstract ProjectionType Type { get; }
        protected abstract string Name { get; }
    }
}
