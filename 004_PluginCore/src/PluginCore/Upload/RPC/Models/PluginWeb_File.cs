/*
 * Models one file entry exchanged by the upload RPC layer. It carries identifying strings,
 * optional numeric ids, a list of box properties, selectable status options and the export format.
 * GetPropertyIfExists searches the property list by property definition master id. IsDrawing and
 * IsModel classify the entry only from FileAssetType. Apart from those three methods, every member
 * is a plain get/set pair over its backing field with no checks.
 */
using System;
using System.Collections.Generic;

using PluginCore.RPC;



namespace PluginCore.Upload.RPC.Models
{
    public class PluginWeb_File
    {
        private string _name;
        private string _guid;
        private string _fileName;
        private int? _masterId;
        private int? _areaFileId;
        private int? _folderId;
        private string _parentGuid;
        private string _existingBoxFileName;
        private string _version;
        private string _externalId;
        /// <summary>
        /// Starts as an empty list, so a new instance can be searched or appended to without a null
        /// check. If the setter stores null, GetPropertyIfExists throws.
        /// </summary>
        private List<CAD_BoxProperty> _properties = new List<CAD_BoxProperty>();
        /// <summary>
        /// Unlike _properties, this list starts null and stays null until it is assigned.
        /// </summary>
        private List<KeyValueIntString> _selectableStatusKeyValues;
        private string _path;
        private string _toolTipRooms;
        /// <summary>
        /// Defaults to the ExportFormat value zero when it is never set, and that value alone
        /// decides what IsDrawing and IsModel return.
        /// </summary>
        private ExportFormat _fileAssetType;
        private string _sheetNumber;
        /// <summary>
        /// Kept as plain text; this class never parses or checks its format.
        /// </summary>
        private string _lastUpload;
        private string _viewId;
        private int? _activeViewPortId;
        private string _ifcConfiguration;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Guid
        {
            get
            {
                return _guid;
            }
            set
            {
                _guid = value;
            }
        }

        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }

        public int? MasterID
        {
            get { return _masterId; }
            set { _masterId = value; }
        }

        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public int? AreaFileID
        {
            get { return _areaFileId; }
            set { _areaFileId = value; }
        }

        public int? FolderID
        {
            get { return _folderId; }
            set { _folderId = value; }
        }

        public string ParentGuid
        {
            get { return _parentGuid; }
            set { _parentGuid = value; }
        }

        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public string ExistingBoxName
        {
            get { return _existingBoxFileName; }
            set { _existingBoxFileName = value; }
        }

        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public string ExternalID
        {
            get { return _externalId; }
            set { _externalId = value; }
        }

        public List<CAD_BoxProperty> Properties
        {
            get
            {
                return _properties;
            }
            set
            {
                _properties = value;
            }
        }

        /// <summary>
        /// List.Find scans in order and returns the first property whose PropertyDefinitionMasterID
        /// matches. If none matches, it returns the default value of CAD_BoxProperty. If two
        /// properties share an id, only the earlier one can ever be returned.
        /// </summary>
        public CAD_BoxProperty GetPropertyIfExists(int propertyMasterId)
        {
            return Properties.Find(p => p.PropertyDefinitionMasterID == propertyMasterId);
        }

        public List<KeyValueIntString> SelectableStatusKeyValues
        {
            get { return _selectableStatusKeyValues; }
            set { _selectableStatusKeyValues = value; }
        }

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public string ToolTipRooms
        {
            get { return _toolTipRooms; }
            set { _toolTipRooms = value; }
        }

        public ExportFormat FileAssetType
        {
            get { return _fileAssetType; }
            set { _fileAssetType = value; }
        }

        public String SheetNumber
        {
            get { return _sheetNumber; }
            set { _sheetNumber = value; }
        }

        public string LastUpload
        {
            get
            {
                return _lastUpload;
            }
            set
            {
                _lastUpload = value;
            }
        }

        public string ViewID
        {
            get
            {
                return _viewId;
            }
            set
            {
                _viewId = value;
            }
        }

        public int? ActiveViewPortID
        {
            get
            {
                return _activeViewPortId;
            }
            set
            {
                _activeViewPortId = value;
            }
        }

        public string IFCConfiguration
        {
            get { return _ifcConfiguration; }
            set { _ifcConfiguration = value; }
        }

        /// <summary>
        /// Drawing and View count as drawings; every other format returns false, including Model
        /// and IFC.
        /// </summary>
        public bool IsDrawing()
        {
            if (FileAssetType == ExportFormat.Drawing
                || FileAssetType == ExportFormat.View)
                return true;
            return false;
        }


        /// <summary>
        /// Model and IFC count as models. The two sets do not overlap, so no format makes both
        /// IsDrawing and IsModel true. Any other format makes both return false.
        /// </summary>
        public bool IsModel()
        {
            if (FileAssetType == ExportFormat.Model
                || FileAssetType == ExportFormat.IFC)
                return true;
            return false;
        }
    }
}
