/*
 * Holds the data for one file entry as plain read/write properties, with no checks or logic of its
 * own. Most values sit in private backing fields, and the four auto-properties carry an optional
 * data-member attribute. Properties and the two dropdowns are reference types. Their getters hand
 * back the same instances that were set, so whoever fills them owns their contents.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    /// <summary>
    /// ComVisible(false) keeps this class out of the COM type library, even if the assembly exposes
    /// other types to COM.
    /// </summary>
    [ComVisible(false)]
    public class CAD_BoxFile
    {
        private string _name;

        /// <summary>
        /// IsRequired = false lets a data-contract reader accept input that leaves this member out.
        /// In that case ExistingBoxName stays null.
        /// </summary>
        [DataMemberAttribute(IsRequired = false)]
        public string ExistingBoxName
            { get; set; }

        private string _externalID;

        /// <summary>
        /// The id is nullable so a missing id can be told apart from zero. A new instance starts
        /// with null, not 0.
        /// </summary>
        private int? _masterID;

        [DataMemberAttribute(IsRequired = false)]
        public int? AreaFileID
            { get; set; }

        private int? _folderID;

        private string _version;

        /// <summary>
        /// A new instance starts with false.
        /// </summary>
        private bool _modelFile;

        private string _assetTypeName;

        private List<CAD_BoxProperty> _properties;

        [DataMemberAttribute(IsRequired = false)]
        public bool StatusCodeRequired
            { get; set; }

        [DataMemberAttribute(IsRequired = false)]
        public List<KeyValueIntString> SelectableStatusKeyValues
            { get; set; }

        /// <summary>
        /// Nothing here checks that SelectedStatusID matches a key in SelectableStatusKeyValues or
        /// in StatusDropdown. Each of them is set on its own.
        /// </summary>
        [DataMemberAttribute(IsRequired = false)]
        public int? SelectedStatusID
            { get; set; }

        private string _path;

        private CAD_Dropdown _assetTypeDropdown;

        private CAD_Dropdown _statusDropdown;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string ExternalID
        {
            get { return _externalID; }
            set { _externalID = value; }
        }

        public int? MasterID
        {
            get { return _masterID; }
            set { _masterID = value; }
        }

        public int? FolderID
        {
            get { return _folderID; }
            set { _folderID = value; }
        }

        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public bool ModelFile
        {
            get { return _modelFile; }
            set { _modelFile = value; }
        }

        public string AssetTypeName
        {
            get { return _assetTypeName; }
            set { _assetTypeName = value; }
        }

        public List<CAD_BoxProperty> Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public CAD_Dropdown AssetTypeDropdown
        {
            get { return _assetTypeDropdown; }
            set { _assetTypeDropdown = value; }
        }

        public CAD_Dropdown StatusDropdown
        {
            get { return _statusDropdown; }
            set { _statusDropdown = value; }
        }
    }
}
