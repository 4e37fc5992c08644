/*
 * Collects what an upload form works from: columns, folders, shared properties, package upload
 * items, and flags for showing a status column and requiring a package. The lists start as null.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class CAD_BoxUploadData
    {
        List<PririLorColumn> _Columns;
        List<PririLorFolder> _Folders;
        List<CAD_BoxProperty> _Properties;
        bool _ShowStatusColumn;
        List<PririLorPackageUploadItem> _PackageUploadItems;
        bool _PackageRequired;

        public List<PririLorColumn> Columns { get { return _Columns; } set { _Columns = value; } }

        public List<PririLorFolder> Folders { get { return _Folders; } set { _Folders = value; } }

        public List<CAD_BoxProperty> Properties { get { return _Properties; } set { _Properties = value; } }

        /// <summary>
        /// Marked optional, so a payload without it gives false, as does one without
        /// PackageRequired.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool ShowStatusColumn { get { return _ShowStatusColumn; } set { _ShowStatusColumn = value; } }

        [DataMember(IsRequired = false)]
        public List<PririLorPackageUploadItem> PackageUploadItems { get { return _PackageUploadItems; } set { _PackageUploadItems = value; } }

        [DataMember(IsRequired = false)]
        public bool PackageRequired { get { return _PackageRequired; } set { _PackageRequired = value; } }
    }
}
