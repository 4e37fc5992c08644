/*
 * Dropdown description for mapping one property value onto a list of entries.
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
    /// This returns this so calls can chain. AllowCustomValue is left untouched, while an omitted
    /// selectedValue resets SelectedValue to null.
    /// </summary>
    public PluginWeb_PropertyMappingDropdown SetValue(int id, string propertyValue, List<string> entries, string selectedValue = null)
    {
      this.PropertyMasterID = id;
      this.PropertyValue = propertyValue;
      this.Entries = entries;
      this.SelectedValue = selectedValue;
      return this;
    }
  }
}
