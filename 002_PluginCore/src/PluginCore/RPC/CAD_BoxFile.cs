/*
 * Holds the description of one CAD_BoxFile passed through the RPC layer: its name and identifiers,
 * folder and version, asset type, a list of CAD_BoxProperty values, and the status choices offered
 * with the one selected. Each member is an auto-style property over a private field with no
 * validation, so any reference or nullable value may be null and callers must test before use.
 * Members marked DataMember(IsRequired = false) may be missing from incoming data and then keep
 * their defaults.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
    /// <summary>
    /// ComVisible(false) keeps this type out of COM even if the assembly itself is exposed to COM.
    /// </summary>
    [ComVisible(false)]
    public class CAD_BoxFile
    {
        private string name;
        public string Name { get => name; set => name = value; }

        private string existingBoxName;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public string ExistingBoxName { get => existingBoxName; set => existingBoxName = value; }

        private string externalId;
        public string ExternalID { get => externalId; set => externalId = value; }

        /// <summary>
        /// Nullable IDs use null for "not set", which keeps an unset value apart from a real ID of
        /// 0.
        /// </summary>
        private int? masterId;
        public int? MasterID { get => masterId; set => masterId = value; }

        private int? areaFileId;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public int? AreaFileID { get => areaFileId; set => areaFileId = value; }

        private int? folderId;
        public int? FolderID { get => folderId; set => folderId = value; }

        private string version;
        public string Version { get => version; set => version = value; }

        private bool modelFile;
        public bool ModelFile { get => modelFile; set => modelFile = value; }

        private string assetTypeName;
        public string AssetTypeName { get => assetTypeName; set => assetTypeName = value; }

        private List<CAD_BoxProperty> properties;
        public List<CAD_BoxProperty> Properties { get => properties; set => properties = value; }

        /// <summary>
        /// When absent from incoming data this stays false, its default.
        /// </summary>
        private bool statusCodeRequired;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public bool StatusCodeRequired { get => statusCodeRequired; set => statusCodeRequired = value; }

        private List<KeyValueIntString> selectableStatusKeyValues;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public List<KeyValueIntString> SelectableStatusKeyValues { get => selectableStatusKeyValues; set => selectableStatusKeyValues = value; }

        /// <summary>
        /// Nothing here checks that this ID matches a key in SelectableStatusKeyValues.
        /// </summary>
        private int? selectedStatusid;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public int? SelectedStatusID { get => selectedStatusid; set => selectedStatusid = value; }

        private string path;
        public string Path { get => path; set => path = value; }

        /// <summary>
        /// No code in this class keeps AssetTypeName or SelectedStatusID in step with these
        /// dropdowns, so each is set on its own.
        /// </summary>
        private CAD_Dropdown assetTypeDropdown;
        public CAD_Dropdown AssetTypeDropdown { get => assetTypeDropdown; set => assetTypeDropdown = value; }

        private CAD_Dropdown statusDropdown;
        public CAD_Dropdown StatusDropdown { get => statusDropdown; set => statusDropdown = value; }
    }
}
