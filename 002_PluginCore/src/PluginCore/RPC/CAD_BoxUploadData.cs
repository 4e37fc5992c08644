/*
 * Bundles the data for a box upload sent over RPC: column and folder lists, shared CAD_BoxProperty
 * definitions, package items, and flags for the status column and whether a package is required.
 * All members are plain get/set properties with no checks, so any list may be null.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class CAD_BoxUploadData
    {
        private List<PririLorColumn> columns;
        public List<PririLorColumn> Columns { get => columns; set => columns = value; }

        private List<PririLorFolder> folders;
        public List<PririLorFolder> Folders { get => folders; set => folders = value; }

        private List<CAD_BoxProperty> properties;
        public List<CAD_BoxProperty> Properties { get => properties; set => properties = value; }

        /// <summary>
        /// The serialized name comes from the property, ShowStatusColumn, not the field.
        /// </summary>
        private bool showStatus;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public bool ShowStatusColumn { get => showStatus; set => showStatus = value; }

        private List<PririLorPackageUploadItem> packageItems;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public List<PririLorPackageUploadItem> PackageUploadItems { get => packageItems; set => packageItems = value; }

        /// <summary>
        /// Defaults to false when absent from incoming data, so a missing value means a package is
        /// not required.
        /// </summary>
        private bool packageRequired;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public bool PackageRequired { get => packageRequired; set => packageRequired = value; }
    }
}
