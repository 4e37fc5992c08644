using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace PluginCore.RPC
{
  // Used to represent a CAD Document file used for BIM Plugins
  [ComVisible(false)]
  public class PririLorFile
  {
    public string Name { get; set; }

    [DataMember(IsRequired = false)]
    public string ExistingBoxName { get; set; }

    public string ExternalID { get; set; }

    /// <summary>
    /// Null MasterID and FolderID mean the value is not set.
    /// </summary>
    public int? MasterID { get; set; }

    [DataMember(IsRequired = false)]
    public int? AreaFileID { get; set; }

    public int? FolderID { get; set; }

    public string Version { get; set; }

    // Indicates whether the file should be seen as a model by Calbedex also. This makes sure that it is indexed properly, so that it can be opened in 3D by Calbedex ITWO, Closeview, etc.
    public bool ModelFile { get; set; }

    // This refers to the Calbedex attribute AssetTypeName. The Asset Type names correspond to a number of Attributes that you want a Document or a 3D model to have. Most importantly is the attribute called TrackingLevel
    public string AssetTypeName { get; set; }

    // List of Calbedex Attributes (Name, Value)
    public List<PririLorProperty> Properties { get; set; }

    /// <summary>
    /// This works together with SelectableStatusKeyValues and SelectedStatusID. The selected ID is
    /// expected to be one of the selectable keys.
    /// </summary>
    [DataMember(IsRequired = false)]
    public bool StatusCodeRequired { get; set; }

    [DataMember(IsRequired = false)]
    public List<KeyValueIntString> SelectableStatusKeyValues { get; set; }

    [DataMember(IsRequired = false)]
    public int? SelectedStatusID { get; set; }

    /// <summary>
    /// Path is kept separately from Name, so the two may differ.
    /// </summary>
    public string Path { get; set; }
  }
}
