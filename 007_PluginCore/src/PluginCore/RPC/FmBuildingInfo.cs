/*
 * Carries a building record across the RPC layer as plain settable properties, and is hidden from
 * COM.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class FmBuildingInfo
  {
    public string Location { get; set; }

    public string Estate { get; set; }

    public string Name { get; set; }

    public string Address { get; set; }

    public int MasterId { get; set; }

    /// <summary>
    /// Nullable, so a building without this link holds null rather than zero.
    /// </summary>
    public int? BimBuildingBaseId { get; set; }
  }
}
