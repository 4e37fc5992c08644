/*
 * A two-dimensional point whose X and Y are single-precision floats.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class MarkupCoordinate
    {
        public float X { get; set; }
        public float Y { get; set; }
    }
}
