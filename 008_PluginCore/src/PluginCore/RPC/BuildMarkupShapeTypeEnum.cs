/*
 * Markup shape kinds with explicit values 1 to 14, except that no member has 11, so casting 11
 * gives an unnamed value.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  [ComVisibleAttribute(false)]
  public enum BuildMarkupShapeTypeEnum
  {
    Cloud = 1,
    Rectangle = 2,
    Circle = 3,
    Triangle = 4,
    Line = 5,
    Arrow = 6,
    TwoHeadedArrow = 7,
    Pen = 8,
    Highlight = 9,
    Text = 10,
    LineMeasurement = 12,
    Stamp = 13,
    Polygon = 14
  }
}
