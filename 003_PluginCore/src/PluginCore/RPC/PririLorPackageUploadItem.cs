/*
 * Describes a package for upload by optional ID, name and description.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  [ComVisible(false)]
  public class PririLorPackageUploadItem
  {
    public int? PackageID { get; set; }

    public string PackageName { get; set; }

    public string Description { get; set; }
  }
}
