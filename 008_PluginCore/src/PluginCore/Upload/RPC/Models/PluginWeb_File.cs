/*
 * Serializable description of one file in the upload RPC layer: identifiers, folder placement,
 * version, sheet and view data, and custom properties. Almost every member is a plain property
 * over a backing field, with no validation. Properties starts as an empty list.
 * GetPropertyIfExists searches it by property definition id. IsDrawing and IsModel group the
 * FileAssetKind values declared after the namespace into drawing-like and model-like kinds.
 */
using PluginCore.RPC;
using System;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Models
{

    public class PluginWeb_File
    {

        private string _name;
        private string _guid;
        private string _FileName;
        /// <summary>
        /// The nullable ids stay null until assigned, so consumers must check HasValue before
        /// reading them.
        /// </summary>
        private int? _MasterID;
        private int? _AreaFileID;
        private int? _FolderID;
        private string _ParentGuid;
        private string _ExistingBoxName;
        private string _Version;
        private string _ExternalID;
        /// <summary>
        /// Starts empty so GetPropertyIfExists works on a new instance. Assigning null through the
        /// setter makes that lookup throw.
        /// </summary>
        private List<CAD_BoxProperty> _Properties = new List<CAD_BoxProperty>();
        public PluginWeb_File()
        {
            
        }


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
                return _FileName;
            }
            set
            {
                _FileName = value;
            }
        }

        public int? MasterID
        {
            get
            {
                return _MasterID;
            }
            set
            {
                _MasterID = value;
            }
        }

        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public int? AreaFileID
        {
            get
            {
                return _AreaFileID;
            }
            set
            {
                _AreaFileID = value;
            }
        }


        public int? FolderID
        {
            get
            {
                return _FolderID;
            }
            set
            {
                _FolderID = value;
            }
        }

        public string ParentGuid
        {
            get
            {
                return _ParentGuid;
            }
            set
            {
                _ParentGuid = value;
            }
        }

        [System.Runtime.Serialization.DataMember(IsRequired = false)]
        public string ExistingBoxName
        {
            get
            {
                return _ExistingBoxName;
            }
            set
            {
                _ExistingBoxName = value;
            }
        }

        public string Version
        {
            get
            {
                return _Version;
            }
            set
            {
                _Version = value;
            }
        }
       
        public string ExternalID
        {
            get
            {
                return _ExternalID;
            }
            set
            {
                _ExternalID = value;
            }
        }

        public List<CAD_BoxProperty> Properties
        {
            get
            {
                return _Properties;
            }
            set
            {
                _Properties = value;
            }
        }


        /// <summary>
        /// List.Find returns the first property whose PropertyDefinitionMasterID matches, or null.
        /// For example, with properties whose ids are 5 and 7, asking for 7 returns the second and
        /// asking for 9 returns null.
        /// </summary>
        public CAD_BoxProperty GetPropertyIfExists(int propertyMasterId)
        {
            return this.Properties.Find(p => p.PropertyDefinitionMasterID == propertyMasterId);
        }


        /// <summary>
        /// Unlike Properties, this list has no initializer and is null until assigned.
        /// </summary>
        private List<KeyValueIntString> _SelectableStatusKeyValues;

        public List<KeyValueIntString> SelectableStatusKeyValues
        {
            get
            {
                return _SelectableStatusKeyValues;
            }
            set
            {
                _SelectableStatusKeyValues = value;
            }
        }


        private string _Path;


        public string Path
        {
            get
            {
                return _Path;
            }
            set
            {
                _Path = value;
            }
        }

        private string _ToolTipRooms;

        public string ToolTipRooms
        {
            get
            {
                return this._ToolTipRooms;
            }
            set
            {
                this._ToolTipRooms = value;
            }
        }



        /// <summary>
        /// Defaults to FileAssetKind.None, so a new instance is neither a drawing nor a model.
        /// </summary>
        private FileAssetKind _fileAssetType;

        public FileAssetKind FileAssetType
        {
            get
            {
                return this._fileAssetType;
            }
            set
            {
                this._fileAssetType = value;
            }
        }

        private string _SheetNumber;

        public string SheetNumber
        {
            get
            {
                return _SheetNumber;
            }
            set
            {
                _SheetNumber = value;
            }
        }

        private string _LastUpload;

        public string LastUpload
        {
            get
            {
                return _LastUpload;
            }
            set
            {
                _LastUpload = value;
            }
        }


        public string ViewID { get; set; }
        public int? ActiveViewPortID { get; set; }


        public string IFCConfiguration { get; set; }


        /// <summary>
        /// View and Drawing both count as drawings. None, Model and IFC return false.
        /// </summary>
        public bool IsDrawing()
        {
            return FileAssetType == FileAssetKind.Drawing || FileAssetType == FileAssetKind.View;
        }

        /// <summary>
        /// Model and IFC both count as models. None, View and Drawing return false.
        /// </summary>
        public bool IsModel()
        {
            return FileAssetType == FileAssetKind.Model || FileAssetType == FileAssetKind.IFC;
        }
    }
}

/// <summary>
/// The explicit values make None (0) the default of any unassigned field of this type.
/// </summary>
public enum FileAssetKind
{
    None = 0,
    View = 1,
    Drawing = 2,
    Model = 3,
    IFC = 4
}
