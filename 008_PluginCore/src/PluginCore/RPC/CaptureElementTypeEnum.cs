using System.Linq;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// This enum is used to declare the element type returned from native to UI
    /// </summary>
    [ComVisibleAttribute(false)]
    public enum CaptureElementTypeEnum
    {
        /// <summary>
        /// The bitmap value is invalid (path not found). Usable for e.g. when a passthrough application
        /// indicates that the user has canceled the capture action.
        /// </summary>
        Invalid = 0,

        /// <summary>
        /// The bitmap is an actual point cloud node bitmap
        /// </summary>
        Pointcloud = 1,

        /// <summary>
        /// The bitmap is a 360 image
        /// </summary>
        Image360 = 2,

        /// <summary>
        /// The bitmap is a 2D image (ie 2D panonama with a field of view that is not 360
        /// </summary>
        Image2D = 3
    }
}
