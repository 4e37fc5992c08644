using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// Class that holds all the information for an exported BIM Package delivered to Box
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PririLorUploadData
    {
        /// <summary>
        /// List of Columns related to this desired upload
        /// </summary>
        private List<PririLorColumn> columns;
        /// <summary>
        /// Gets or sets either List of Columns related to this desired upload
        /// </summary>
        public List<PririLorColumn> Columns { get { return columns; } set { columns = value; } }

        /// <summary>
        /// List of Folders related to this desired upload
        /// </summary>
        private List<PririLorFolder> folders;
        /// <summary>
        /// Gets or sets either List of Folders related to this desired upload
        /// </summary>
        public List<PririLorFolder> Folders { get { return folders; } set { folders = value; } }
        /// <summary>
        /// List of Files related to this desired upload
        /// </summary>
        private List<PririLorFile> files;
        /// <summary>
        /// Gets or sets either List of Files related to this desired upload
        /// </summary>
        public List<PririLorFile> Files { get { return files; } set { files = value; } }

        /// <summary>
        /// Does this project use the 'status' as a column?
        /// </summary>
        private bool showStatusColumn;
        /// <summary>
        /// Gets or sets either Does this project use the 'status' as a column?
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool ShowStatusColumn 
        {
            // Returns the stored flag unchanged. A new instance starts with false, so an upload
            // where this member was never set or was left out reads as having no status column.
            // IsRequired = false lets a payload omit the member during data-contract
            // deserialization.
            get { return showStatusColumn; }
            set { showStatusColumn = value; }
        }

        /// <summary>
        /// Packages have to be uploaded if they are not already in Box's system
        /// </summary>
        private List<PririLorPackageUploadItem> packageUploadItems;
        /// <summary>
        /// Gets or sets either Packages have to be uploaded if they are not already in Box's system
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<PririLorPackageUploadItem> PackageUploadItems
        {
            // Hands back the stored list itself, not a copy, so changes a caller makes to it are
            // seen by this object. It is null until assigned, so callers must handle both null and
            // an empty list.
            get { return packageUploadItems; }
            set { packageUploadItems = value; }
        }

        /// <summary>
        /// If packages are required, withhold updates
        /// </summary>
        private bool packageRequired;
        /// <summary>
        /// Gets or sets either If packages are required, withhold updates
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool PackageRequired 
        {
            // Defaults to false, so a payload that leaves this member out behaves as if no package
            // is required.
            get { return packageRequired; }
            set { packageRequired = value; }
        }
    }
}
