/*
 * Mutable record describing one file in an upload: its identity (name, guid, file name, external
 * id, version), its placement (master, area file, folder, parent guid, path) and view or sheet
 * details. Every member is a plain get/set over a backing field except Properties, which starts as
 * an empty list. Properties holds CAD_BoxProperty entries that GetPropertyIfExists searches by
 * property definition master id. FileAssetType drives the two classification helpers, IsDrawing
 * and IsModel, which split the non-None asset kinds into drawings and models.
 */
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore.Upload.RPC.Models
{
    public class PluginWeb_File
    {
        private string name;
        private string guid;
        private string fileName;
        private int? mastersId;
        private int? areaFileId;
        private int? folderId;
        private string parentGuid;
        private string existingBoxName;
        private string version;
        private string externalId;
        /// <summary>
        /// Starts as an empty list, so a fresh instance can be searched and appended to at once;
        /// the Properties setter can replace it with any list, including null.
        /// </summary>
        private List<CAD_BoxProperty> properties = new List<CAD_BoxProperty>();
        private List<KeyValueIntString> selectableStatusKeyValues;
        private string path;
        private string toolTipRooms;
        /// <summary>
        /// Stays AssetType.None until set, and with None both IsDrawing and IsModel return false.
        /// </summary>
        private AssetType fileAssetType;
        private string sheetNumber;
        private string lastUpload;
        private string viewID;
        private int? activeViewPortID;
        private string iFCConfiguration;

        /// <summary>
        /// Leaves every field at its default except properties: strings and nullable ints are null,
        /// and the asset type is None.
        /// </summary>
        public PluginWeb_File() { }


        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        public string Guid
        {
            get
            {
                return this.guid;
            }

            set
            {
                this.guid = value;
            }
        }

        public string FileName
        {
            get
            {
                return this.fileName;
            }

            set
            {
                this.fileName = value;
            }
        }

        public int? MasterID
        {
            get
            {
                return this.mastersId;
            }

            set
            {
                this.mastersId = value;
            }
        }

        /// <summary>
        /// Marked as not required for data-contract serialization, so input without this member
        /// still deserializes, leaving it null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? AreaFileID
        {
            get
            {
                return this.areaFileId;
            }

            set
            {
                this.areaFileId = value;
            }
        }

        public int? FolderID
        {
            get
            {
                return this.folderId;
            }

            set
            {
                this.folderId = value;
            }
        }

        public string ParentGuid
        {
            get
            {
                return this.parentGuid;
            }

            set
            {
                this.parentGuid = value;
            }
        }

        /// <summary>
        /// Also marked as not required, so a missing value leaves this null after deserialization.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string ExistingBoxName
        {
            get
            {
                return this.existingBoxName;
            }

            set
            {
                this.existingBoxName = value;
            }
        }

        public string Version
        {
            get
            {
                return this.version;
            }

            set
            {
                this.version = value;
            }
        }

        public string ExternalID
        {
            get
            {
                return this.externalId;
            }

            set
            {
                this.externalId = value;
            }
        }

        public List<CAD_BoxProperty> Properties
        {
            get
            {
                return this.properties;
            }

            set
            {
                this.properties = value;
            }
        }

        /// <summary>
        /// Runs List.Find over Properties and returns the first entry whose
        /// PropertyDefinitionMasterID equals the argument, or the default value when none matches.
        /// For example, with entries for master ids 5 and 9, an argument of 9 returns the second
        /// entry and 3 returns the default. A null Properties list makes the call throw.
        /// </summary>
        public CAD_BoxProperty GetPropertyIfExists(int propertyMasterId)
        {
            return Properties.Find(a => a.PropertyDefinitionMasterID == propertyMasterId);
        }

        public List<KeyValueIntString> SelectableStatusKeyValues
        {
            get
            {
                return this.selectableStatusKeyValues;
            }

            set
            {
                this.selectableStatusKeyValues = value;
            }
        }

        public string Path
        {
            get
            {
                return this.path;
            }

            set
            {
                this.path = value;
            }
        }

        public string ToolTipRooms
        {
            get
            {
                return this.toolTipRooms;
            }

            set
            {
                this.toolTipRooms = value;
            }
        }

        public AssetType FileAssetType
        {
            get
            {
                return this.fileAssetType;
            }

            set
            {
                this.fileAssetType = value;
            }
        }

        public string SheetNumber
        {
            get
            {
                return this.sheetNumber;
            }

            set
            {
                this.sheetNumber = value;
            }
        }

        public string LastUpload
        {
            get
            {
                return this.lastUpload;
            }

            set
            {
                this.lastUpload = value;
            }
        }

        public string ViewID
        {
            get
            {
                return this.viewID;
            }

            set
            {
                this.viewID = value;
            }
        }

        public int? ActiveViewPortID
        {
            get
            {
                return this.activeViewPortID;
            }

            set
            {
                this.activeViewPortID = value;
            }
        }

        public string IFCConfiguration
        {
            get
            {
                return this.iFCConfiguration;
            }

            set
            {
                this.iFCConfiguration = value;
            }
        }

        /// <summary>
        /// True for Drawing and View, false for None, Model and IFC; e.g. a View-typed file counts
        /// as a drawing.
        /// </summary>
        public bool IsDrawing()
        {
            if (this.FileAssetType == AssetType.Drawing || this.FileAssetType == AssetType.View)
                return true;

            return false;
        }

        /// <summary>
        /// True for Model and IFC, false for None, View and Drawing, so no asset type satisfies
        /// both helpers.
        /// </summary>
        public bool IsModel()
        {
            if (this.FileAssetType == AssetType.Model || this.FileAssetType == AssetType.IFC)
                return true;

            return false;
        }
    }
}
