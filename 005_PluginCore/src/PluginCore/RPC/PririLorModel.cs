/*
 * Declares the plain data objects passed over RPC: a three-axis bounding box, a table column
 * description, an error log entry, a file, a folder and a package upload item. Each class is a set
 * of private fields behind get/set properties with no validation, computation or shared state, so
 * any value is accepted, including null or reversed ranges. Members that are never set keep their
 * CLR defaults of 0, false or null. Every class is marked ComVisible(false), which keeps it out of
 * COM exposure.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;

namespace PluginCore.RPC
{
    /// <summary>
    /// Min and max are stored per axis with no check that min is below max. A box with XMin 1 and
    /// XMax 4 spans 3 units on X, but nothing here computes that, and a new instance is a zero-size
    /// box at the origin.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class AppAABB
    {

        private double _xMin;
        private double _xMax;
        private double _yMin;
        private double _yMax;
        private double _zMin;
        private double _zMax;


        public double XMin
        {
            get { return _xMin; }
            set { _xMin = value; }
        }

        public double XMax
        {
            get { return _xMax; }
            set { _xMax = value; }
        }

        public double YMin
        {
            get { return _yMin; }
            set { _yMin = value; }
        }

        public double YMax
        {
            get { return _yMax; }
            set { _yMax = value; }
        }

        public double ZMin
        {
            get { return _zMin; }
            set { _zMin = value; }
        }

        public double ZMax
        {
            get { return _zMax; }
            set { _zMax = value; }
        }
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class PririLorColumn
    {
        /// <summary>
        /// Identifies the property definition that the column shows; it reads 0 when never set.
        /// </summary>
        private int propertyDefinitionMasterID;
        private string name;
        private PropertyTypeEnum valueType;

        private int columnWidth;

        /// <summary>
        /// Null until assigned, so readers of Types must handle a missing list as well as an empty
        /// one.
        /// </summary>
        private List<AssetTypeEnum> types;

        public int PropertyDefinitionMasterID
        {
            get { return propertyDefinitionMasterID; }
            set { propertyDefinitionMasterID = value; }
        }
        
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public PropertyTypeEnum ValueType
        {
            get { return valueType; }
            set { valueType = value; }
        }

        public int ColumnWidth
        {
            get { return columnWidth; }
            set { columnWidth = value; }
        }

        public List<AssetTypeEnum> Types
        {
            get { return types; }
            set { types = value; }
        }
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class PririLorErrorLogEntry
    {
        /// <summary>
        /// Backs the lowercase errorTrackingID property; with a serializer that uses property
        /// names, that spelling is what appears in the output.
        /// </summary>
        private string _errorTrackingID;
        /// <summary>
        /// Project and site-rights IDs are nullable, so an entry can record that no project or
        /// rights context existed instead of using a 0 ID.
        /// </summary>
        private int? _projectID;
        private int? _siteRightsID;
        private string _exceptionMessage;
        private string _exceptionType;
        private string _stackTrace;
        private string _customMessage;
        private string _userMessage;

        /// <summary>
        /// Defaults to false, so an entry counts as non-critical unless a caller sets it.
        /// </summary>
        private bool _isCritical;

        /// <summary>
        /// Plugin name and version are free strings, and nothing here checks their format.
        /// </summary>
        private string _plugin;
        private string _pluginVersion;

        public string errorTrackingID
        {
            get { return _errorTrackingID; }
            set { _errorTrackingID = value; }
        }

        public int? ProjectID
        {
            get { return _projectID; }
            set { _projectID = value; }
        } 

        public int? SiteRightsID
        {
            get { return _siteRightsID; }
            set { _siteRightsID = value; }
        }

        public string ExceptionMessage
        {
            get { return _exceptionMessage; }
            set { _exceptionMessage = value; }
        }

        public string ExceptionType
        {
            get { return _exceptionType; }
            set { _exceptionType = value; }
        }

        public string StackTrace
        {
            get { return _stackTrace; }
            set { _stackTrace = value; }
        }

        public string CustomMessage
        {
            get { return _customMessage; }
            set { _customMessage = value; }
        }

        public string UserMessage
        {
            get { return _userMessage; }
            set { _userMessage = value; }
        }

        public string Plugin
        {
            get { return _plugin; }
            set { _plugin = value; }
        } 

        public string PluginVersion
        {
            get { return _pluginVersion; }
            set { _pluginVersion = value; }
        }
        

        public bool IsCritical
        {
            get { return _isCritical; }
            set { _isCritical = value; }
        } 
    }


    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class PririLorFile
    {

        //ID
        private string _name;
        /// <summary>
        /// ExistingBoxName, ExternalID, MasterID, AreaFileID and FolderID all start as null, like
        /// the other string and ID members, so an unset ID stays distinct from a real 0.
        /// </summary>
        private string _existingBoxName;
        private string _externalID;
        private int? _masterID;
        private int? _areaFileID;
        private int? _folderID;

        //File Attributes
        private string _version;
        /// <summary>
        /// Exposed through the ModelFile property, whose name drops the Is prefix.
        /// </summary>
        private bool _isModelFile;
        private string _assetTypeName;

        //Properties

        private List<PririLorProperty> _properties;

        //Configs
        private bool _statusCodeRequired;

        /// <summary>
        /// Nothing here checks that SelectedStatusID matches a key in SelectableStatusKeyValues, or
        /// that a status is set when StatusCodeRequired is true; those rules, if any, are left to
        /// callers.
        /// </summary>
        private List<KeyValueIntString> _selectableStatusKeyValues;

        private int? _selectedStatusID;

        private string _path;
        
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// DataMember(IsRequired = false) marks this member, and the others flagged the same way,
        /// as optional members that may be absent from incoming data.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string ExistingBoxName
        {
            get { return _existingBoxName; }
            set { _existingBoxName = value; }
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

        [DataMember(IsRequired = false)]
        public int? AreaFileID
        {
            get { return _areaFileID; }
            set { _areaFileID = value; }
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

        /// <summary>
        /// Reads and writes _isModelFile, which is false by default.
        /// </summary>
        public bool ModelFile
        {
            get { return _isModelFile; }
            set { _isModelFile = value; }
        }

        public string AssetTypeName
        {
            get { return _assetTypeName; }
            set { _assetTypeName = value; }
        }

        public List<PririLorProperty> Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }

        [DataMember(IsRequired = false)]
        public bool StatusCodeRequired
        {
            get { return _statusCodeRequired; }
            set { _statusCodeRequired = value; }
        }

        [DataMember(IsRequired = false)]
        public List<KeyValueIntString> SelectableStatusKeyValues
        {
            get { return _selectableStatusKeyValues; }
            set { _selectableStatusKeyValues = value; }
        }

        [DataMember(IsRequired = false)]
        public int? SelectedStatusID
        {
            get { return _selectedStatusID; }
            set { _selectedStatusID = value; }
        } 

        /// <summary>
        /// Stored as given, with no normalisation or existence check.
        /// </summary>
        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }



    }

    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class PririLorFolder
    {
        /// <summary>
        /// ID is a plain int defaulting to 0, while ParentID is nullable, so a folder may carry no
        /// parent at all.
        /// </summary>
        private int _id;
        private string _name;
        private int? _parentID;
        /// <summary>
        /// Defaults to false, so a folder reads as not writable unless a caller sets it.
        /// </summary>
        private bool _hasWritePermission;


        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int? ParentID
        {
            get { return _parentID; }
            set { _parentID = value; }
        }

        public bool HasWritePermission
        {
            get { return _hasWritePermission; }
            set { _hasWritePermission = value; }
        }
        
    }

    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public class PririLorPackageUploadItem
    {
        /// <summary>
        /// PackageID is nullable, so an item can carry a name and description without an ID.
        /// </summary>
        private int? _packageID;
        private string _packageName;
        private string _description;

        public int? PackageID
        {
            get { return _packageID; }
            set { _packageID = value; }
        }

        public string PackageName
        {
            get { return _packageName; }
            set { _packageName = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        
    }


    
}
