/*
 * Bundles the data for an upload: columns, folders, properties and package upload items, plus
 * flags for a status column and a required package.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    public class CAD_BoxUploadData
    {
        public List<PririLorColumn> Columns { get; set; }
        public List<PririLorFolder> Folders { get; set; }
        public List<CAD_BoxProperty> Properties { get; set; }
        [DataMember(IsRequired = false)]
        public bool ShowStatusColumn { get; set; }
        [DataMember(IsRequired = false)]
        public List<PririLorPackageUploadItem> PackageUploadItems { get; set; }
        [DataMember(IsRequired = false)]
        public bool PackageRequired { get; set; } = false;
    }
}
