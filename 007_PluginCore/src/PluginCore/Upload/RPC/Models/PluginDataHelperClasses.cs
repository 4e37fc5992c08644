/*
 * Defines the data shapes the upload RPC layer exchanges for files, folders, property changes and
 * the upload layout. PluginWeb_File carries a file's identifiers, optional ids, properties and
 * asset kind, with helpers that look up a property by master id and classify the kind as drawing
 * or model. PluginWeb_Folder copies a box folder into a tree node. PluginWeb_UploadLayout collects
 * custom columns and buttons and refuses a second column for the same property.
 * PluginWeb_UploadComponentInfo pairs one layout with the files to upload.
 */
using PluginCore.RPC;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PluginCore.Upload.RPC.Models
{
    public class PluginWeb_File
    {
        public string Name { get; set; }
        public string Guid { get; set; }
        public string FileName { get; set; }

        /// <summary>
        /// will be null if the property doesn't exist
        /// </summary>
        public Nullable<int> MasterID { get; set; }

        /// <summary>
        /// will be null if the property doesn't exist
        /// </summary>
        [DataMember(IsRequired = false)]
        public Nullable<int> AreaFileID { get; set; }
        public Nullable<int> FolderID { get; set; }

        /// <summary>
        /// will be null if the property doesn't exist
        /// </summary>
        public string ParentGuid { get; set; }
        [DataMember(IsRequired = false)]
        public string ExistingBoxName { get; set; }
        public string Version { get; set; }
        public string ExternalID { get; set; }
        /// <summary>
        /// Starts as an empty list, so a lookup on a newly created file finds nothing instead of
        /// failing.
        /// </summary>
        public List<CAD_BoxProperty> Properties { get; set; } = new List<CAD_BoxProperty>();

        /// <summary>
        /// Returns the first property whose PropertyDefinitionMasterID matches, or the type's
        /// default when none does, because List.Find returns that default when it finds no match.
        /// </summary>
        public CAD_BoxProperty GetPropertyIfExists(int propertyMasterId)
        {
            return this.Properties.Find(p => p.PropertyDefinitionMasterID == propertyMasterId);
        }

        public List<KeyValueIntString> SelectableStatusKeyValues { get; set; }
        public string Path { get; set; }
        public string ToolTipRooms { get; set; }

        public ExportItemKind FileAssetType { get; set; }
        public string SheetNumber { get; set; }
        public string LastUpload { get; set; }
        public string ViewID { get; set; }
        public Nullable<int> ActiveViewPortID { get; set; }
        public string IFCConfiguration { get; set; }

        /// <summary>
        /// Drawing and View both count as drawings, and every other kind, including Model and IFC,
        /// returns false.
        /// </summary>
        public bool IsDrawing()
        {
            if (FileAssetType == ExportItemKind.Drawing) return true;
            else if (FileAssetType == ExportItemKind.View) return true;
            else
                return false;
        }
        /// <summary>
        /// Model and IFC count as models, so a file is never both a drawing and a model, and any
        /// kind outside these four is neither.
        /// </summary>
        public bool IsModel()
        {
            if (FileAssetType == ExportItemKind.Model) return true;
            else if (FileAssetType == ExportItemKind.IFC) return true;
            else
                return false;
        }
    }

    internal class PluginWeb_Folder
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public Nullable<int> ParentID { get; set; }
        public bool HasWritePermission { get; set; }
        public List<PluginWeb_Folder> Children { get; set; } = new List<PluginWeb_Folder>();

        /// <summary>
        /// Copies only ID, Name, ParentID and the write flag, so Children stays the new empty list
        /// and child folders have to be attached afterwards.
        /// </summary>
        public static PluginWeb_Folder CreatePluginFolderFromBoxFolder(PririLorFolder boxFolder)
        {
            PluginWeb_Folder newFolder = new PluginWeb_Folder();
            newFolder.ID = boxFolder.ID;
            newFolder.Name = boxFolder.Name;
            newFolder.ParentID = boxFolder.ParentID;
            newFolder.HasWritePermission = boxFolder.HasWritePermission;

            return newFolder;
        }
    }


    internal class PluginWeb_PropertyChanges
    {
        public string Guid { get; set; }
        public List<PropertyChange> Changes { get; set; }
    }

    internal class PluginWeb_UploadLayout
    {
        public List<PluginWeb_CustomColumn> CustomColumns { get; set; } = new List<PluginWeb_CustomColumn>();
        public List<PluginWeb_CustomButton> CustomButtons { get; set; } = new List<PluginWeb_CustomButton>();

        /// <summary>
        /// prevents ending up with a duplicate column that shows the exact same property's information twice
        /// </summary>
        public void AddColumnIfUnique(PluginWeb_CustomColumn columnToBeAdded)
        {
            // Only PropertyDefinitionMasterId decides a match, so a column with a different name
            // but the same property is rejected. The first column added is kept, and the rejected
            // one is only logged as a warning.
            PluginWeb_CustomColumn matchingColumn = this.CustomColumns.Find(c => c.PropertyDefinitionMasterId == columnToBeAdded.PropertyDefinitionMasterId);
            if (matchingColumn == null)
                this.CustomColumns.Add(columnToBeAdded);
            else
                Logger.GetInstance().Warning($"{columnToBeAdded.Name} Property(PropertyMasterID: {columnToBeAdded.PropertyDefinitionMasterId}) already exists", null, false, false);
        }
    }

    internal class PluginWeb_UploadComponentInfo
    {
        public PluginWeb_UploadLayout Layout { get; set; }
        public List<PluginWeb_File> UploadFiles { get; set; }
    }
}
