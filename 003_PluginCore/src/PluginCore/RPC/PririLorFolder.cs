/*
 * Describes one folder by ID, name, optional parent ID and write permission.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class PririLorFolder
  {
    public int ID { get; set; }

    public string Name { get; set; }

    public int? ParentID { get; set; }

    public bool HasWritePermission { get; set; }
  }
}
