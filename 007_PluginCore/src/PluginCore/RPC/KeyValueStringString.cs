/*
 * Pairs a string key with a string value for RPC transfer.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class KeyValueStringString
  {
    public string Key { get; set; }

    public string Value { get; set; }
  }
}
