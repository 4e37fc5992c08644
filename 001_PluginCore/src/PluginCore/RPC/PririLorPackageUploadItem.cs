/*
 * Names a package for an upload, with a description. The package ID is nullable, so it may be
 * absent.
 */
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class PririLorPackageUploadItem
    {
        public int? PackageID
        {
            get; 
            set;
        }

        public string PackageName
        {
            get; 
            set;
        }

        public string Description
        {
            get; 
            set;
        }
    }
}
