namespace PluginCore.RPC
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a PririLorFile.
    /// </summary>
    [ComVisibleAttribute(false)]
    public class PririLorFile
    {
        /// <summary>
        /// Gets or sets file name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the name of the other existing box if any was found.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string ExistingBoxName { get; set; }

        /// <summary>
        /// Gets or sets external id. 
        /// Prefix external id so you can have more than one addin adding files to the file list.
        /// Since masterID is unique we prefix IFC files with 11o0001xxxxxxxxxxxxxxxxx
        /// and Revit files with 12o0001xxxxxxxxxxxxxxxxx so no browser will be confused by a wrong fileID.
        /// This is required when adding Properties.
        /// </summary>
        public string ExternalID { get; set; }

        /// <summary>
        /// Gets or sets master id.
        /// MasterID of the file on server.
        /// Only needed when versioning a file.
        /// </summary>
        public int? MasterID { get; set; }

        /// <summary>
        /// Gets or sets area file id.
        /// AreaFileID (Required, for some reason, to get version ordering to work correctly between 2 files )
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? AreaFileID { get; set; }

        /// <summary>
        /// Gets or sets folder ID.
        /// Optional browser places on server where the file is, without it the file will be shown in the root, which might
        /// get messy when stuffing lots of files in there.
        /// </summary>
        public int? FolderID { get; set; }

        /// <summary>
        /// Gets or sets version.
        /// VersionText helps user tell versions apart in the GUI.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is model file.
        /// A model file has a version tree (changelog).
        /// </summary>
        public bool ModelFile { get; set; }

        /// <summary>
        /// Gets or sets asset type name.
        /// Asset type name, will complete the building path, but can otherwise be null.
        /// </summary>
        public string AssetTypeName { get; set; }

        /// <summary>
        /// Gets or sets properties.
        /// Collection of properties.
        /// </summary>
        public List<PririLorProperty> Properties { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the upload needs a status code
        /// for all properties for this file. If set to true the user will have to
        /// select a status for each property that is uploaded with this file.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool StatusCodeRequired { get; set; }

        /// <summary>
        /// Gets or sets SelectableStatusKeyValues.
        /// List with possible status to choose from for the properties connected to
        /// this file.
        /// </summary>
        [DataMember(IsRequired = false)]
        public List<KeyValueIntString> SelectableStatusKeyValues { get; set; }

        /// <summary>
        /// Gets or sets the id of the status selected in the UI for ALL the properties in this file.
        /// This will only be applicable if StatusCodeRequired = true.
        /// </summary>
        /// <remarks>
        /// This id is then set on all properties that are in the Properties collection. The files properties.
        /// This means its not important or even used if there are no properties connected to this file.
        /// </remarks>
        [DataMember(IsRequired = false)]
        public int? SelectedStatusID { get; set; }

        /// <summary>
        /// Gets or sets file path.
        /// Full local file path to file.
        /// </summary>
        public string Path { get; set; }
    }
}
