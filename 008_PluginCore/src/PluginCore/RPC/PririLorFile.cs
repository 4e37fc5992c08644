using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// Represents a file in CalbedexCMT
    /// </summary>
    [ComVisible(false)]
    public class PririLorFile
    {
        public string Name { get; set; }

        /// <summary>
        /// IsRequired = false lets a payload leave this member out, so it may arrive null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string ExistingBoxName { get; set; }

        public string ExternalID { get; set; }

        /// <summary>
        /// Null for files not yet registered on the platform.
        /// </summary>
        public int? MasterID { get; set; }

        [DataMember(IsRequired = false)]
        public int? AreaFileID { get; set; }

        /// <summary>
        /// Null when no target folder has been chosen.
        /// </summary>
        public int? FolderID { get; set; }

        public string Version { get; set; }

        public bool ModelFile { get; set; }

        public List<PririLorProperty> Properties { get; set; }

        /// <summary>
        /// When true, the upload needs a SelectedStatusID taken from SelectableStatusKeyValues.
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool StatusCodeRequired { get; set; }

        [DataMember(IsRequired = false)]
        public List<KeyValueIntString> SelectableStatusKeyValues { get; set; }

        [DataMember(IsRequired = false)]
        public int? SelectedStatusID { get; set; }

        public string AssetTypeName { get; set; }

        /// <summary>
        /// The cross-platform PririLor path of the file. Represents the folder path IN the CMT,
        /// and not the locally stored file path, which is always different. 
        /// Used only by SharedCAD 1.4.0
        /// </summary>
        /// <example>/folder/sub-folder/filename.ext</example>
        public string Path { get; set; }

        
    }
}
