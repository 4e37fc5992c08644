/*
 * Plain data carriers for the RPC layer: columns, error log entries, files with optional status
 * choices and properties, folders, and package upload items. Each type is a mutable set of
 * getter/setter pairs over private fields with no validation or defaults beyond those of the
 * language, and every class here is marked hidden from COM.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
    [ComVisible(false)]
    public class PririLorColumn
    {
        private int _propertyDefinitionMasterID;
        private string _name;
        private PropertyTypeEnum _valueType;
        private int _columnWidth;
        /// <summary>
        /// No list is created here, so Types stays null until a caller assigns one.
        /// </summary>
        private List<AssetTypeEnum> _types;

        public int PropertyDefinitionMasterID { get => _propertyDefinitionMasterID; set => _propertyDefinitionMasterID = value; }
        public string Name { get => _name; set => _name = value; }
        public PropertyTypeEnum ValueType { get => _valueType; set => _valueType = value; }
        public int ColumnWidth { get => _columnWidth; set => _columnWidth = value; }
        public List<AssetTypeEnum> Types { get => _types; set => _types = value; }
    }

    [ComVisible(false)]
    public class PririLorErrorLogEntry
    {
        private string _errorTrackingID;
        /// <summary>
        /// These are nullable, so an entry can be built with no project or site rights context and
        /// both values stay null.
        /// </summary>
        private int? _projectID;
        private int? _siteRightsID;
        private string _exceptionMessage;
        private string _exceptionType;
        private string _stackTrace;
        private string _customMessage;
        private string _userMessage;
        private string _plugin;
        private string _pluginVersion;
        /// <summary>
        /// IsCritical is false unless set.
        /// </summary>
        private bool _isCritical;

        /// <summary>
        /// This property is camel-cased, unlike its siblings, so code that refers to it by name
        /// must use errorTrackingID exactly.
        /// </summary>
        public string errorTrackingID { get => _errorTrackingID; set => _errorTrackingID = value; }
        public int? ProjectID { get => _projectID; set => _projectID = value; }
        public int? SiteRightsID { get => _siteRightsID; set => _siteRightsID = value; }
        public string ExceptionMessage { get => _exceptionMessage; set => _exceptionMessage = value; }
        public string ExceptionType { get => _exceptionType; set => _exceptionType = value; }
        public string StackTrace { get => _stackTrace; set => _stackTrace = value; }
        public string CustomMessage { get => _customMessage; set => _customMessage = value; }
        public string UserMessage { get => _userMessage; set => _userMessage = value; }
        public string Plugin { get => _plugin; set => _plugin = value; }
        public string PluginVersion { get => _pluginVersion; set => _pluginVersion = value; }
        public bool IsCritical { get => _isCritical; set => _isCritical = value; }
    }

    [ComVisible(false)]
    public class PririLorFile
    {
        private string _name;
        private string _existingBoxName;
        private string _externalID;
        /// <summary>
        /// This field backs the public MasterID property, so callers never see the word Model in
        /// its name.
        /// </summary>
        private int? _modelMasterID;
        private int? _areaFileID;
        private int? _folderID;
        private string _version;
        private bool _isModelFile;
        /// <summary>
        /// This field backs AssetTypeName despite its field name.
        /// </summary>
        private string _fileType;
        private List<PririLorProperty> _properties;
        private bool _statusCodeRequired;
        /// <summary>
        /// The flag, the selectable list and SelectedStatusID are not checked against each other
        /// here. SelectedStatusID is nullable, so having no selection is simply null.
        /// </summary>
        private List<KeyValueIntString> _selectableStatusKeyValues;
        private int? _selectedStatusID;
        private string _path;

        public string Name { get => _name; set => _name = value; }
        /// <summary>
        /// This member, along with AreaFileID and the three status members, carries
        /// DataMember(IsRequired = false), which marks it optional for serialization. The other
        /// members carry no such marker.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string ExistingBoxName { get => _existingBoxName; set => _existingBoxName = value; }
        public string ExternalID { get => _externalID; set => _externalID = value; }
        public int? MasterID { get => _modelMasterID; set => _modelMasterID = value; }
        [DataMember(IsRequired = false)]
        public int? AreaFileID { get => _areaFileID; set => _areaFileID = value; }
        public int? FolderID { get => _folderID; set => _folderID = value; }
        public string Version { get => _version; set => _version = value; }
        /// <summary>
        /// ModelFile wraps _isModelFile and is false unless set.
        /// </summary>
        public bool ModelFile { get => _isModelFile; set => _isModelFile = value; }
        public string AssetTypeName { get => _fileType; set => _fileType = value; }
        public List<PririLorProperty> Properties { get => _properties; set => _properties = value; }
        [DataMember(IsRequired = false)]
        public bool StatusCodeRequired { get => _statusCodeRequired; set => _statusCodeRequired = value; }
        [DataMember(IsRequired = false)]
        public List<KeyValueIntString> SelectableStatusKeyValues { get => _selectableStatusKeyValues; set => _selectableStatusKeyValues = value; }
        [DataMember(IsRequired = false)]
        public int? SelectedStatusID { get => _selectedStatusID; set => _selectedStatusID = value; }
        public string Path { get => _path; set => _path = value; }
    }

    [ComVisible(false)]
    public class PririLorFolder
    {
        private int _id;
        private string _name;
        private int? _parentID;
        private bool _hasWritePermission;

        public int ID { get => _id; set => _id = value; }
        public string Name { get => _name; set => _name = value; }
        /// <summary>
        /// ParentID is nullable, unlike ID, which is 0 when never assigned.
        /// </summary>
        public int? ParentID { get => _parentID; set => _parentID = value; }
        public bool HasWritePermission { get => _hasWritePermission; set => _hasWritePermission = value; }
    }

    [ComVisible(false)]
    public class PririLorPackageUploadItem
    {
        /// <summary>
        /// PackageID is nullable, so an item can carry a name and description while PackageID stays
        /// null.
        /// </summary>
        private int? _packageID;
        private string _packageName;
        private string _description;

        public int? PackageID { get => _packageID; set => _packageID = value; }
        public string PackageName { get => _packageName; set => _packageName = value; }
        public string Description { get => _description; set => _description = value; }
    }
}
