using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// The grid projection adds offsetX and offsetY, multiplies by scale, rotates by rotation (radians)
/// and, when swapAxes is true, swaps the axes.
/// </summary>
internal sealed class ProjectionTransform
{
    public double offsetX;
    public double offsetY;
    public double scale;
    public double rotation;
    public bool swapAxes;
}
