/*
 * Asset kinds numbered 1 to 5: Document is 1, and each later member adds one.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  [ComVisibleAttribute(false)]
  public enum AssetTypeEnum
  {
    Document = 1,
    Drawing,
    Model,
    Building,
    Area,
  }
}
