/*
 * Holds one single-precision X/Y point for markup data sent over RPC.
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
