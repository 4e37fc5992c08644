/*
 * Data holder for a property mapping dropdown; SetValue fills it and returns the same instance so
 * the call can be chained after construction.
 */
using System.Collections.Generic;

namespace PluginCore.Upload.Internal.RPC
{
  internal class PluginWeb_PropertyMappingDropdown
  {
    public int PropertyMasterID;
    public string PropertyValue;
    public string SelectedValue;
    public bool AllowCustomValue;

    public List<string> Entries;

    /// <summary>
    /// AllowCustomValue is not set here.
    /// </summary>
    public PluginWeb_PropertyMappingDropdown SetValue(int id, string propertyValue, 
      List<string> entries, string selectedValue = null)
    {
      this.PropertyMasterID = id;
      this.PropertyValue = propertyValue;
      this.Entries = entries;
      this.SelectedValue = selectedValue;

      return this;
    }
  }
}
