/*
 * Describes a package upload item with an optional package ID, a name and a description.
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
