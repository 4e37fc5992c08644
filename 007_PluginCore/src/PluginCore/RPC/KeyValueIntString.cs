/*
 * Pairs an integer key with a string value for RPC transfer.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class KeyValueIntString
  {
    public int Key { get; set; }

    public string Value { get; set; }
  }
}
