namespace PluginCore.RPC
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    /// <summary>
    /// RPC method return value for upload data.
    /// </summary>
    [ComVisible(false)]
    public class PririLorUploadData
    {
        /// <summary>
        /// The column, folder, file and package lists start null and stay null unless assigned or
        /// filled by deserialization.
        /// </summary>
        private List<PririLorColumn> columns;
        private List<PririLorFolder> folders;
        private List<PririLorFile> files;
        /// <summary>
        /// Optional in data-contract deserialization; when the sender omits it the status column
        /// stays hidden.
        /// </summary>
        private bool showStatusColumn;
        /// <summary>
        /// Optional; an omitted member leaves this null rather than empty, so callers should check
        /// for null before iterating.
        /// </summary>
        private List<PririLorPackageUploadItem> packageUploadItems;
        /// <summary>
        /// Defaults to false and stays false when the sender omits it.
        /// </summary>
        private bool packageRequired;

        /// <summary>
        /// Gets or sets the columns.
        /// </summary>
        /// <value>
        /// The columns.
        /// </value>
        public List<PririLorColumn> Columns
        {
            // Getters expose the stored list itself, so edits through any of these properties
            // modify this instance.
            get => this.columns;
            set => this.columns = value;
        }

        /// <summary>
        /// Gets or sets the folders.
        /// </summary>
        /// <value>
        /// The folders.
        /// </value>
        public List<PririLorFolder> Folders
        {
            get => this.folders;
            set => this.folders = value;
        }

        /// <summary>
        /// Gets or sets the files.
        /// </summary>
        /// <value>
        /// The files.
        /// </value>
        public List<PririLorFile> Files
        {
            get => this.files;
            set => this.files = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether show the <i>status</i> column.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show status column]; otherwise, <c>false</c>.
        /// </value>
        [DataMember(IsRequired = false)]
        public bool ShowStatusColumn
        {
            get => this.showStatusColumn;
            set => this.showStatusColumn = value;
        }

        /// <summary>
        /// Gets or sets items being uploaded as packages
        /// </summary>
        /// <value>
        /// The package upload items.
        /// </value>
        [DataMember(IsRequired = false)]
        public List<PririLorPackageUploadItem> PackageUploadItems
        {
            get => this.packageUploadItems;
            set => this.packageUploadItems = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether package is required. Default false
        /// </summary>
        /// <value>
        ///   <c>true</c> if [package required]; otherwise, <c>false</c>.
        /// </value>
        [DataMember(IsRequired = false)]
        public bool PackageRequired
        {
            get => this.packageRequired;
            set => this.packageRequired = value;
        }
    }
}
