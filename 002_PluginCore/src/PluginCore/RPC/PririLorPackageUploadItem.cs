namespace PluginCore.RPC
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Represents PackageUploadItem in BCF API used in fcn box.comments.getPackageUploadItems.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class PririLorPackageUploadItem
    {
        /// <summary>
        /// Gets or sets id of the package.
        /// </summary>
        public int? PackageID { get; set; }

        /// <summary>
        /// Gets or sets name of the package.
        /// </summary>
        public string PackageName { get; set; }

        /// <summary>
        /// Gets or sets description of the package.
        /// </summary>
        public string Description { get; set; }
    }
}
