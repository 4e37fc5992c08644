/*
 * Holds the details of one box file as plain get/set properties over private fields, with no
 * checks or logic of its own. Its name, target folder, version and asset type sit next to a list
 * of CAD_BoxProperty values and two CAD_Dropdown objects for the asset type and the status. The
 * IDs are nullable ints, so a file can exist before a master, area file or folder ID is known.
 * Several members are marked optional for serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// Hidden from COM, so the type is used only from .NET code.
    /// </summary>
    [ComVisible(false)]
    public class CAD_BoxFile
    {
        string _Name;
        string _ExistingBoxName;
        string _ExternalID;
        /// <summary>
        /// Null stands for "no ID"; every other value, 0 included, is passed on as given.
        /// </summary>
        int? _MasterID;
        int? _AreaFileID;
        int? _FolderID;
        string _Version;
        bool _ModelFile;
        string _AssetTypeName;
        /// <summary>
        /// Starts as null and is not created by this class, so callers must assign it or check it
        /// for null before adding to it.
        /// </summary>
        List<CAD_BoxProperty> _Properties;
        /// <summary>
        /// The status data is held in three fields that do not depend on each other. Setting this
        /// flag does not fill the selectable list or a selected ID.
        /// </summary>
        bool _StatusCodeRequired;
        /// <summary>
        /// Each pair gives one status that can be chosen; SelectedStatusID stays null until a
        /// choice is stored.
        /// </summary>
        List<KeyValueIntString> _SelectableStatusKeyValues;
        int? _SelectedStatusID;
        string _Path;
        /// <summary>
        /// These two dropdowns carry their own entries and keys, apart from the list in
        /// SelectableStatusKeyValues and the value in AssetTypeName.
        /// </summary>
        CAD_Dropdown _AssetTypeDropdown;
        CAD_Dropdown _StatusDropdown;

        /// <summary>
        /// Box file name.
        /// </summary>
        public string Name { get { return _Name; } set { _Name = value; } }

        /// <summary>
        /// The name of the box file that this one will replace, if exists.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string ExistingBoxName { get { return _ExistingBoxName; } set { _ExistingBoxName = value; } }

        public string ExternalID { get { return _ExternalID; } set { _ExternalID = value; } }

        public int? MasterID { get { return _MasterID; } set { _MasterID = value; } }

        [DataMember(IsRequired = false)]
        public int? AreaFileID { get { return _AreaFileID; } set { _AreaFileID = value; } }

        public int? FolderID { get { return _FolderID; } set { _FolderID = value; } }

        public string Version { get { return _Version; } set { _Version = value; } }

        public bool ModelFile { get { return _ModelFile; } set { _ModelFile = value; } }

        public string AssetTypeName { get { return _AssetTypeName; } set { _AssetTypeName = value; } }

        public List<CAD_BoxProperty> Properties { get { return _Properties; } set { _Properties = value; } }

        [DataMember(IsRequired = false)]
        public bool StatusCodeRequired { get { return _StatusCodeRequired; } set { _StatusCodeRequired = value; } }

        [DataMember(IsRequired = false)]
        public List<KeyValueIntString> SelectableStatusKeyValues { get { return _SelectableStatusKeyValues; } set { _SelectableStatusKeyValues = value; } }

        [DataMember(IsRequired = false)]
        public int? SelectedStatusID { get { return _SelectedStatusID; } set { _SelectedStatusID = value; } }

        public string Path { get { return _Path; } set { _Path = value; } }

        /// <summary>
        /// The dropdown comprising of asset type props.
        /// </summary>
        public CAD_Dropdown AssetTypeDropdown { get { return _AssetTypeDropdown; } set { _AssetTypeDropdown = value; } }

        /// <summary>
        /// The dropdown comprising of status codes.
        /// </summary>
        public CAD_Dropdown StatusDropdown { get { return _StatusDropdown; } set { _StatusDropdown = value; } }
    }
}
