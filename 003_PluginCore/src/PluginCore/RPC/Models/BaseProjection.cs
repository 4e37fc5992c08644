/*
 * Base for camera projections. The constructor sets the up vector, view point and direction once,
 * and they are then exposed read-only. Subclasses supply the projection kind and a name through
 * protected abstract properties.
 */
using System;
using System.IO.Compression;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using System.Net.Http;
using System.Runtime.InteropServices;
using PluginCore.Models;
namespace PluginCore.RPC.Models
{
    [ComVisible(false)]
    public abstract class BaseProjection
    {
        public enum ProjectionType { None, Perspective, Orthogonal };

        private readonly Vector3D _cameraViewPoint;
        private readonly Vector3D _cameraDirection;
        private readonly Vector3D _cameraUpVector;

        /// <summary>
        /// No constructor assigns this public field, so it stays null unless a caller sets it.
        /// </summary>
        public double? AspectRatio;

        public Vector3D CameraViewPoint => _cameraViewPoint;
        public Vector3D CameraDirection => _cameraDirection;
        public Vector3D CameraUpVector => _cameraUpVector;

        protected abstract ProjectionType Type { get; }

        protected abstract string Name { get; }

        protected BaseProjection(Vector3D cameraUpVector, Vector3D cameraViewPoint, Vector3D cameraDirection)
        {
            _cameraUpVector = cameraUpVector;
            _cameraViewPoint = cameraViewPoint;
            _cameraDirection = cameraDirection;
        }
    }
}
