using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using PluginCore.RPC;

namespace PluginCore.Upload.RPC.Models
{
    public class PluginWeb_File
    {
        /// <summary>
        /// What we are using to display in the WPF GUI
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Box file version guid, not the file guid, each version gets a unique guid, so use it to point to a single file version
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// name.xx full file name, ex: abc.nwc
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Master id in BiM360 product
        /// </summary>
        public int? MasterID { get; set; }

        /// <summary>
        /// Partition ID passed in by BIm360
        /// This id identifies a group of objects in BIm360
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? AreaFileID { get; set; }

        /// <summary>
        /// Box folder ID where file is
        /// </summary>
        public int? FolderID { get; set; }

        /// <summary>
        /// Guid that identifies the file to which a file versions attaches to
        /// </summary>
        public string ParentGuid { get; set; }

        /// <summary>
        /// If the document is new, this one will be empty, else  it contains <see cref="ExternalID"/>
        /// </summary>
        [DataMember(IsRequired = false)]
        public string ExistingBoxName { get; set; }
        
        /// <summary>
        /// Version number of this file with respect to a single file
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Document id passed in js format to the CAD plugin, js document id and master id should be the same
        /// </summary>
        public string ExternalID { get; set; }

        /// <summary>
        /// table of properties
        /// </summary>
        public List<CAD_BoxProperty> Properties { get; set; } = new List<CAD_BoxProperty>();

        /// <summary>
        /// Properties starts as an empty list, so on a new file this returns null; if Properties is
        /// set to null, the call throws.
        /// </summary>
        public CAD_BoxProperty GetPropertyIfExists(int propertyMasterId)
        {
            // Returns the first property whose definition master id matches, or null when none
            // does; if several share the id, later ones are never returned.
            return Properties.Find(property => property.PropertyDefinitionMasterID == propertyMasterId);
        }

        /// <summary>
        /// key value pair for statuses, we want these to show in the WPF GUI
        /// </summary>
        public List<KeyValueIntString> SelectableStatusKeyValues { get; set; }

        /// <summary>
        /// Local path to selected file, to put file back to its correct folder
        /// </summary>
        public string Path { get; set; }

        public string ToolTipRooms { get; set; }


        /// <summary>
        /// Storage type drawing is a file upload to BOX that shows up as a PDF, 3d model also goes into this category
        /// </summary>
        public AssetType FileAssetType { get; set; }

        /// <summary>
        /// Given number for a <see cref="AssetType.Drawing"/> type
        /// </summary>
        public string SheetNumber { get; set; }
        
        
        /// <summary>
        /// Last day uploaded
        /// </summary>
        public string LastUpload { get; set; }

        /// <summary>
        /// Revit creates  new guid when an existing file is uploaded again, to avoid duplication, store this value and pass it to the server so it doesn't create a duplicate
        /// </summary>
        public string ViewID { get; set; }

        /// <summary>
        /// Revit - Only used for FormIt where the viewport is needed to upload a 3d image preview of the current model
        /// </summary>
        public int? ActiveViewPortID { get; set; }

        public string IFCConfiguration { get; set; }

        /// <summary>
        /// Both Drawing and View count as drawings, so sheets and views take the same path; every
        /// other asset type returns false.
        /// </summary>
        public bool IsDrawing()
        {
            if (FileAssetType == AssetType.Drawing)
                return true;

                return FileAssetType == AssetType.View;
        }

        /// <summary>
        /// Both Model and IFC count as models; Drawing, View and any other asset type return false.
        /// </summary>
        public bool IsModel()
        {
            if (FileAssetType == AssetType.Model)
                return true;

            return FileAssetType == AssetType.IFC;
        }
    }
    
    class PluginWeb_Folder
    {
        public PluginWeb_Folder()
        {
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public int? ParentID { get; set; }
        public bool HasWritePermission { get; set; }
        /// <summary>
        /// Starts empty, so a folder without children has an empty list rather than null.
        /// </summary>
        public List<PluginWeb_Folder> Children { get; set; } = new List<PluginWeb_Folder>();

        /// <summary>
        /// Convert the engine folder to the plugin chareceracticc for which it is different
        /// </summary>
        public static PluginWeb_Folder CreatePluginFolderFromBoxFolder(PririLorFolder boxFolder)
        {
            // Although named as a root folder, the result keeps the source ParentID, so it is a
            // root only when that id is null.
            var newRootFolder = new PluginWeb_Folder();
            newRootFolder.ID = boxFolder.ID;
            newRootFolder.Name = boxFolder.Name;
            newRootFolder.ParentID = boxFolder.ParentID;
            newRootFolder.HasWritePermission = boxFolder.HasWritePermission;
            return newRootFolder;
        }
    }
}
