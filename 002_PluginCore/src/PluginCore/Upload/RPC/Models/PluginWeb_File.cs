using System.Collections.Generic;
using System.Runtime.Serialization;
using PluginCore.RPC;

namespace PluginCore.Upload.RPC.Models;

/// <summary>
/// Mirrors WebAPI DrawingFileRV as it was required for the version of Upload service new design.  
/// </summary>
public class PluginWeb_File
{
    /// <summary>
    /// Empty constructor kept so serializers can build the object before setting its properties.
    /// </summary>
    public PluginWeb_File()
    {

    }

    /// <summary>
    /// Gets or sets the drawing's name
    /// </summary>
    /// <value>
    /// The name of the drawing.
    /// </value>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the Box drawing's GUID
    /// </summary>
    /// <value>
    /// The Box drawing's GUID.
    /// </value>
    public string Guid { get; set; }

    /// <summary>
    /// Gets or sets the Box drawing's file name
    /// </summary>
    /// <value>
    /// The Box drawing's file name.
    /// </value>
    public string FileName { get; set; }

    /// <summary>
    /// Gets or sets the Box drawing's master ID
    /// </summary>
    /// <value>
    /// The Box drawing's master ID.
    /// </value>
    public int? MasterID { get; set; }

    /// <summary>
    /// Gets or sets the Box drawing's Area File Id.
    /// </summary>
    /// <value>
    /// Box's ID for each area assignment.
    /// Null, otherwise.
    /// </value>
    [DataMember(IsRequired = false)]
    public int? AreaFileID { get; set; }

    /// <summary>
    /// Gets or sets the Box drawing's box folder ID
    /// </summary>
    /// <value>
    /// The Box drawing's box folder ID
    /// </value>
    public int? FolderID { get; set; }

    /// <summary>
    /// Gets or sets the Box drawing's parent GUID.
    /// </summary>
    /// <value>
    /// Drawing's parent GUID
    /// </value>
    public string ParentGuid { get; set; }

    /// <summary>
    /// Gets or sets the Box drawing's existing name
    /// </summary>
    /// <value>
    /// The Box drawing's existing name.
    /// </value>
    [DataMember(IsRequired = false)]
    public string ExistingBoxName { get; set; }

    /// <summary>
    /// Gets or sets the Box drawing's version
    /// </summary>
    /// <value>
    /// The Box drawing's version.
    /// </value>
    public string Version { get; set; }

    /// <summary>
    /// Gets or sets the Box drawing's external id
    /// </summary>
    /// <value>
    /// The Box drawing's external id.
    /// </value>
    public string ExternalID { get; set; }

    /// <summary>
    /// Gets or sets the pririLor drawing properties.
    /// </summary>
    /// <value>
    /// The pririLor drawing properties.
    /// </value>
    public List<CAD_BoxProperty> Properties { get; set; } = new List<CAD_BoxProperty>();

    /// <summary>
    /// Looks up this drawing's property by its definition master ID so callers can test for it
    /// without scanning the list themselves.
    /// </summary>
    public CAD_BoxProperty GetPropertyIfExists(int propertyMasterId)
    {
        // Returns the first property whose definition master ID matches, or null when none does; a
        // duplicate ID later in the list is never returned. Properties must not be null here, or
        // Find throws.
        return Properties.Find(a => a.PropertyDefinitionMasterID == propertyMasterId);
    }

    /// <summary>
    /// Gets or sets all selectable options for drawing status.
    /// </summary>
    /// <value>
    /// The status selectable list.
    /// </value>
    public List<KeyValueIntString> SelectableStatusKeyValues { get; set; }

    /// <summary>
    /// Gets or sets the path of the drawing
    /// </summary>
    /// <value>
    /// The Box drawing's path.
    /// </value>
    public string Path { get; set; }

    /// <summary>
    /// TestFit - Returns asset's array of room boundaries and associated data.
    /// </summary>
    /// <value>
    /// Json array of objects that represent room boundaries.
    /// </value>
    public string ToolTipRooms { get; set; }

    /// <summary>
    /// Used to denote if a drawing is a regular file, model, or drawing xref
    /// </summary>
    /// <value>
    /// ExportMode enum value
    /// </value>
    public ExportMode FileAssetType { get; set; }

    /// <summary>
    /// Gets or sets the Box drawing's sheet number
    /// </summary>
    /// <value>
    /// The Box drawing's sheet number
    /// </value>
    public string SheetNumber { get; set; }

    /// <summary>
    /// Stored as a string as received, with no parsing or date check done here.
    /// </summary>
    public string LastUpload { get; set; }

    /// <summary>
    /// Gets or sets id of the view element if it's a view type
    /// </summary>
    /// <value>
    /// The view element id
    /// </value>
    public string ViewID { get; set; }

    /// <summary>
    /// Gets or sets the id of the revit viewport element this was captured from
    /// </summary>
    /// <value>
    /// The viewport element id
    /// </value>
    public int? ActiveViewPortID { get; set; }

    /// <summary>
    /// Gets or sets the IFC configuration name being applied
    /// </summary>
    public string IFCConfiguration { get; set; }

    /// <summary>
    /// tells if a file is a drawing
    /// </summary>
    public bool IsDrawing()
    {
        // Drawing and View exports both count as drawings; every other ExportMode value returns
        // false.
        if (FileAssetType == ExportMode.Drawing)
            return true;
        return FileAssetType == ExportMode.View;
    }

    /// <summary>
    /// tells if a file is a model
    /// </summary>
    public bool IsModel()
    {
        // Model and IFC exports both count as models. A file is never both a drawing and a model,
        // but Drawing, View, Model and IFC are not the only ExportMode values, so it can be
        // neither.
        if (FileAssetType == ExportMode.Model)
            return true;
        return FileAssetType == ExportMode.IFC;
    }
}
