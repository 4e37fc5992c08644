/*
 * Three doubles, X, Y and Z, that DrawingInfo uses for Origin, UVec and VVec.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class DrawingInfoVec3
    {
        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }
    }
}
