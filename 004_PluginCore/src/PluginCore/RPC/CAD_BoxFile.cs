/*
 * Carries one file entry for the RPC layer as plain properties over private fields, with no logic
 * or validation. Identity fields (names, external and master IDs, folder and area IDs, path) sit
 * beside its properties and the status and asset-type selections. Nothing here keeps related
 * members in step, such as SelectedStatusID with StatusDropdown, or AssetTypeName with
 * AssetTypeDropdown; callers set each one.
 */
using System;
using System.Collections.Generic;

namespace PluginCore.RPC
{
    /// <summary>
    /// ComVisible(false) keeps this type out of the COM type library even when the assembly itself
    /// is exposed to COM.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CAD_BoxFile
    {
        private string _Name;
        public string Name { get => _Name; set => _Name = value; }
        private string _ExistingBoxName;
        /// <summary>
        /// Marked as not required, so a serialized payload may leave it out.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public string ExistingBoxName { get => _ExistingBoxName; set => _ExistingBoxName = value; }
        private string _ExternalID;
        public string ExternalID { get => _ExternalID; set => _ExternalID = value; }
        /// <summary>
        /// Nullable, so a missing master ID is null rather than 0.
        /// </summary>
        private int? _MasterID;
        public int? MasterID { get => _MasterID; set => _MasterID = value; }
        private int? _AreaFileID;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public int? AreaFileID { get => _AreaFileID; set => _AreaFileID = value; }
        private int? _FolderID;
        public int? FolderID { get => _FolderID; set => _FolderID = value; }
        private string _Version;
        public string Version { get => _Version; set => _Version = value; }
        /// <summary>
        /// Defaults to false when a sender never sets it.
        /// </summary>
        private bool _ModelFile;
        public bool ModelFile { get => _ModelFile; set => _ModelFile = value; }
        private string _AssetTypeName;
        public string AssetTypeName { get => _AssetTypeName; set => _AssetTypeName = value; }
        /// <summary>
        /// Stays null until assigned; code that iterates it must check for null first.
        /// </summary>
        private List<CAD_BoxProperty> _Properties;
        public List<CAD_BoxProperty> Properties { get => _Properties; set => _Properties = value; }
        private bool _StatusCodeRequired;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public bool StatusCodeRequired { get => _StatusCodeRequired; set => _StatusCodeRequired = value; }
        /// <summary>
        /// The options a user may pick from; SelectedStatusID is meant to hold one of their keys,
        /// but nothing here checks that.
        /// </summary>
        private List<KeyValueIntString> _SelectableStatusKeyValues;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public List<KeyValueIntString> SelectableStatusKeyValues { get => _SelectableStatusKeyValues; set => _SelectableStatusKeyValues = value; }
        private int? _SelectedStatusID;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public int? SelectedStatusID { get => _SelectedStatusID; set => _SelectedStatusID = value; }
        private string _Path;
        public string Path { get => _Path; set => _Path = value; }
        /// <summary>
        /// Each dropdown is a separate object with its own selected and original keys.
        /// </summary>
        private CAD_Dropdown _AssetTypeDropdown;
        public CAD_Dropdown AssetTypeDropdown { get => _AssetTypeDropdown; set => _AssetTypeDropdown = value; }
        private CAD_Dropdown _StatusDropdown;
        public CAD_Dropdown StatusDropdown { get => _StatusDropdown; set => _StatusDropdown = value; }
    }
}
