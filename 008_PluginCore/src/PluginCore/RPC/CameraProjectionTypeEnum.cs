/*
 * Camera projection kinds; None is 0, so an unset field reads as None.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisibleAttribute(false)]
    public enum CameraProjectionTypeEnum
    {
        None = 0,
        Perspective = 1,
        Orthographic = 2
    }
}
