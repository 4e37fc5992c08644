/*
 * Perspective camera projection. It forwards the camera vectors to BaseProjection and keeps a
 * field of view, and it reports Perspective as its type and its class name as Name.
 */
using System;
using System.IO.Compression;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using System.Net.Http;
using System.Runtime.InteropServices;
using PluginCore.RPC.Models;
using PluginCore.RPC;
using PluginCore.RPC.Models.ClashModels;
namespace PluginCore.RPC.Models
{
    [ComVisible(false)]
    public class PerspectiveProjection : BaseProjection
    {
        /// <summary>
        /// Stored as given: the constructor does no range check, and no unit is fixed here.
        /// </summary>
        public double FieldOfView;
        public PerspectiveProjection(Vector3D cameraUpVector, Vector3D cameraViewPoint, Vector3D cameraDirection, double fieldOfView) : base(cameraUpVector, cameraViewPoint, cameraDirection)
        {
            FieldOfView = fieldOfView;
        }
        protected override ProjectionType Type => ProjectionType.Perspective;
        protected override string Name => nameof(PerspectiveProjection);
    }
}
