/*
 * Orthogonal camera projection. It passes the three camera vectors to BaseProjection and adds a
 * scale, and it reports Orthogonal as its type and its class name as Name.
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
    public class OrthogonalProjection : BaseProjection
    {
        /// <summary>
        /// A public field, so it can be changed after construction without any check.
        /// </summary>
        public double ViewToWorldScale;
        public OrthogonalProjection(Vector3D cameraUpVector, Vector3D cameraViewPoint, Vector3D cameraDirection, double viewToWorldScale) : base(cameraUpVector, cameraViewPoint, cameraDirection)
        {
            ViewToWorldScale = viewToWorldScale;
        }
        protected override ProjectionType Type => ProjectionType.Orthogonal;
        protected override string Name => nameof(OrthogonalProjection);
    }
}
