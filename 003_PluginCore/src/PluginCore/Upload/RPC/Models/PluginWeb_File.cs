/*
 * Carries one file's upload data, including its identifiers, folder placement, property list and
 * asset kind. Properties starts as an empty list rather than null, so lookups work on a freshly
 * built object.
 */
using System;
using System.Collections.Generic;
using PluginCore.RPC;
using System.Runtime.Serialization;
using PluginCore.Upload.RPC.Models;

namespace PluginCore.Upload.RPC.Models
{
    public class PluginWeb_File
    {
        public string Name { get; set; }
        public string Guid { get; set; }
        public string FileName { get; set; }
        public int? MasterID { get; set; }

        [DataMember(IsRequired = false)]
        public int? AreaFileID { get; set; }
        public int? FolderID { get; set; }
        public string ParentGuid { get; set; }

        [DataMember(IsRequired = false)]
        public string ExistingBoxName { get; set; }
        public string Version { get; set; }
        public string ExternalID { get; set; }
        public List<CAD_BoxProperty> Properties { get; set; } = new List<CAD_BoxProperty>();

        /// <summary>
        /// Returns the first property whose definition master ID matches, or null when none does;
        /// List.Find scans in order, so with duplicates the earliest wins.
        /// </summary>
        public CAD_BoxProperty GetPropertyIfExists(int propertyMasterId)
        {
            return Properties.Find(a => a.PropertyDefinitionMasterID == propertyMasterId);
        }

        public List<KeyValueIntString> SelectableStatusKeyValues { get; set; }

        public string Path { get; set; }
        public string ToolTipRooms { get; set; }
        public FileAssetKind FileAssetType { get; set; }
        public string SheetNumber { get; set; }
        public string LastUpload { get; set; }
        public string ViewID { get; set; }
        public int? ActiveViewPortID { get; set; }
        public string IFCConfiguration { get; set; }

        /// <summary>
        /// View and Drawing count as drawings; None, Model and IFC return false.
        /// </summary>
        public bool IsDrawing()
        {
            if (FileAssetType == FileAssetKind.Drawing || FileAssetType == FileAssetKind.View)
                return true;

            return false;
        }

        /// <summary>
        /// Model and IFC count as models, so None is neither a drawing nor a model.
        /// </summary>
        public bool IsModel()
        {
            if (FileAssetType == FileAssetKind.Model || FileAssetType == FileAssetKind.IFC)
                return true;

            return false;
        }
    }
}
