using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// isValid is kept separately from the coordinates, so an empty box can be told apart from one at
/// zero.
/// </summary>
internal sealed class ProjectionTransform
{
    public double minX;
    public double minY;
    public double maxX;
    public double maxY;
    public bool isValid;
}
