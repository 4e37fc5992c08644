using PluginCore.Shared.Models;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
  /// <summary>
  /// Used to represent a CAD Document file column used for BIM Plugins.
  /// </summary>
  [ComVisible(false)]
  public class PririLorColumn
  {
    /// <summary>
    /// This ID identifies the column. Name is only its display text.
    /// </summary>
    public int PropertyDefinitionMasterID { get; set; }

    public string Name { get; set; }

    /// <summary>
    ///We are using the PropertyType Column but can change that in the future if need be.
    /// </summary>
    public PropertyTypeEnum ValueType { get; set; }

    /// <summary>
    /// The width is stored as a whole number, with no unit given here.
    /// </summary>
    public int ColumnWidth { get; set; }

    /// <summary>
    /// These are the asset types the column applies to. Null and empty are not treated differently
    /// here.
    /// </summary>
    public List<AssetTypeEnum> Types { get; set; }
  }
}
