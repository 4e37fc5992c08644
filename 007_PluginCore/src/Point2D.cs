using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Value type: copies are independent, so changing a copy leaves the original as it was.
/// </summary>
public struct Point2D
{
    public double x;
    public double y;
}
