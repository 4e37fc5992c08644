/*
 * Holds one 3D point as double X, Y and Z values, hidden from COM.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC;

[ComVisible(false)]
public class DrawingInfoVec3
{
    public double XCoordinate { get; set; }

    public double YCoordinate { get; set; }

    public double ZCoordinate { get; set; }
}
