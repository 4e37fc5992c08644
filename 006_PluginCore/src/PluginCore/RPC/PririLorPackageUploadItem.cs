/*
 * Holds one package upload entry: an optional package id, a name and a description. PackageID is
 * nullable, so an item can exist without an id.
 */
namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PririLorPackageUploadItem
    {
        private int? _packageID;
        private string _packageName;
        private string _description;

        public int? PackageID { get => _packageID; set => _packageID = value; }
        public string PackageName { get => _packageName; set => _packageName = value; }
        public string Description { get => _description; set => _description = value; }
    }
}
