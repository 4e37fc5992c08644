/*
 * Bundles what an upload needs (columns, folders, properties and package items) into one plain
 * object with no logic. Its lists start null and its flags start false until a sender fills them.
 */
using System.Collections.Generic;

namespace PluginCore.RPC
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CAD_BoxUploadData
    {
        private List<PririLorColumn> _Columns;
        public List<PririLorColumn> Columns { get => _Columns; set => _Columns = value; }
        private List<PririLorFolder> _Folders;
        public List<PririLorFolder> Folders { get => _Folders; set => _Folders = value; }
        private List<CAD_BoxProperty> _Properties;
        public List<CAD_BoxProperty> Properties { get => _Properties; set => _Properties = value; }
        /// <summary>
        /// Marked as not required, so a payload without it leaves the flag false.
        /// </summary>
        private bool _ShowStatusColumn;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public bool ShowStatusColumn { get => _ShowStatusColumn; set => _ShowStatusColumn = value; }
        private List<PririLorPackageUploadItem> _PackageUploadItems;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public List<PririLorPackageUploadItem> PackageUploadItems { get => _PackageUploadItems; set => _PackageUploadItems = value; }
        /// <summary>
        /// Also not required, so a missing value reads as false.
        /// </summary>
        private bool _PackageRequired;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public bool PackageRequired { get => _PackageRequired; set => _PackageRequired = value; }
    }
}
