/*
 * Carries one file's metadata across the RPC boundary as a plain data object: identifiers, folder
 * and area links, asset type and status choices, and a list of CAD_BoxProperty values. Each of
 * these sits behind a property that only reads and writes its backing field. No member runs logic
 * or checks input, so any validation or defaulting happens wherever instances are built or read.
 * Reference-typed members start out null, and value-typed ones start at their defaults, until a
 * caller assigns them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace PluginCore.RPC
{
    /// <summary>
    /// ComVisible(false) keeps the type out of COM type libraries even if the assembly as a whole
    /// is COM-visible.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CAD_BoxFile
    {
        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        
        private string _ExistingBoxName;
        /// <summary>
        /// DataMember with IsRequired = false marks this member as optional for serializers that
        /// honor the attribute; the same mark recurs on the area ID, the status flag, the status
        /// list and the selected status ID.
        /// </summary>
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public string ExistingBoxName
        {
            get { return _ExistingBoxName; }
            set { _ExistingBoxName = value; }
        }
        
        
        private string _ExternalID;
        public string ExternalID
        {
            get { return _ExternalID; }
            set { _ExternalID = value; }
        }
        
        /// <summary>
        /// Nullable, so null means no master record is set, which is distinct from an ID of 0; the
        /// area and folder IDs follow the same rule.
        /// </summary>
        private int? _MasterID;
        public int? MasterID
        {
            get { return _MasterID; }
            set { _MasterID = value; }
        }
        
        private int? _AreaFileID;        
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public int? AreaFileID
        {
            get { return _AreaFileID; }
            set { _AreaFileID = value; }
        }
        
        private int? _FolderID;
        public int? FolderID
        {
            get { return _FolderID; }
            set { _FolderID = value; }
        }
        
        private string _Version;
        public string Version
        {
            get { return _Version; }
            set { _Version = value; }
        }
        
        private bool _ModelFile;
        public bool ModelFile
        {
            get { return _ModelFile; }
            set { _ModelFile = value; }
        }
        

        private string _AssetTypeName;
        public string AssetTypeName
        {
            get { return _AssetTypeName; }
            set { _AssetTypeName = value; }
        }

        /// <summary>
        /// Starts as null rather than an empty list, so readers must check for null before
        /// iterating.
        /// </summary>
        private List<CAD_BoxProperty> _Properties;
        public List<CAD_BoxProperty> Properties
        {
            get { return _Properties; }
            set { _Properties = value; }
        }

        private bool _StatusCodeRequired;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public bool StatusCodeRequired
        {
            get { return _StatusCodeRequired; }
            set { _StatusCodeRequired = value; }
        }

        private List<KeyValueIntString> _SelectableStatusKeyValues;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public List<KeyValueIntString> SelectableStatusKeyValues
        {
            get { return _SelectableStatusKeyValues; }
            set { _SelectableStatusKeyValues = value; }
        }
        
        /// <summary>
        /// Nothing in the class ties this ID to an entry of SelectableStatusKeyValues or to
        /// StatusDropdown, so keeping them consistent is up to the caller.
        /// </summary>
        private int? _SelectedStatusID;
        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public int? SelectedStatusID
        {
            get { return _SelectedStatusID; }
            set { _SelectedStatusID = value; }
        }

        private string _Path;
        public string Path
        {
            get { return _Path; }
            set { _Path = value; }
        }

        private CAD_Dropdown _AssetTypeDropdown;
        public CAD_Dropdown AssetTypeDropdown
        {
            get { return _AssetTypeDropdown; }
            set { _AssetTypeDropdown = value; }
        }

        private CAD_Dropdown _StatusDropdown;
        public CAD_Dropdown StatusDropdown
        {
            get { return _StatusDropdown; }
            set { _StatusDropdown = value; }
        }
    }

}
