/*
 * Holds the minimum and maximum X, Y and Z bounds of an axis-aligned box, hidden from COM.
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
