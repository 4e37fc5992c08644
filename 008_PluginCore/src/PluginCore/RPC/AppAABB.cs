/*
 * Holds an axis-aligned bounding box as minimum and maximum coordinates on each of the X, Y and Z
 * axes.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class AppAABB
    {
        public double XMin { get; set; }
        public double XMax { get; set; }
        public double YMin { get; set; }
        public double YMax { get; set; }
        public double ZMin { get; set; }
        public double ZMax { get; set; }
    }
}
