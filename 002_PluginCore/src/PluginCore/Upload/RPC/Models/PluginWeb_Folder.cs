using System.Collections.Generic;
using PluginCore.RPC;

namespace PluginCore.Upload.RPC.Models;

/// <summary>
/// Mirrors WebAPI DrawingFileRV as it was required for the version of Upload service newer design.  
/// </summary>
internal class PluginWeb_Folder
{
    /// <summary>
    /// Empty constructor kept so serializers can build the object before setting its properties.
    /// </summary>
    public PluginWeb_Folder()
    {

    }

    /// <summary>
    /// Gets or sets the Folder DB ID
    /// </summary>
    /// <value>
    /// The  Folder DB ID.
    /// </value>
    public int ID { get; set; }

    /// <summary>
    /// Gets or sets the  Folder name
    /// </summary>
    /// <value>
    /// The  Folder name.
    /// </value>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the ID of the parent folder
    /// </summary>
    /// <value>
    /// ID's of the parent folder
    /// </value>
    public int? ParentID { get; set; }

    /// <summary>
    /// Gets or sets if this user can upload and create folders in this folder
    /// </summary>
    /// <value>
    /// T/F
    /// </value>
    public bool HasWritePermission { get; set; }

    /// <summary>
    /// Gets or sets the Box Folder's child sub-folders
    /// </summary>
    /// <value>
    /// The  Folder's child sub-folders.
    /// </value>
    public List<PluginWeb_Folder> Children { get; set; } = new List<PluginWeb_Folder>();

    /// <summary>
    /// Copies only ID, Name, ParentID and write permission from the folder. Children always starts
    /// empty, so the caller must fill the sub-folder tree itself.
    /// </summary>
    public static PluginWeb_Folder CreatePluginFolderFromBoxFolder(PririLorFolder boxFolder)
    {
        var result = new PluginWeb_Folder();
        // A null boxFolder throws here, because nothing checks it first.
        result.ID = boxFolder.ID;
        result.Name = boxFolder.Name;
        result.ParentID = boxFolder.ParentID;
        result.HasWritePermission = boxFolder.HasWritePermission;
        
        return result;
    }
}
