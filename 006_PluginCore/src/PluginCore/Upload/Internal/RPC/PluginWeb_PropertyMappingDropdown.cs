/*
 * Holds the state of one property-mapping dropdown; SetValue fills the ID, value, entries and
 * selection and returns the same instance for chaining.
 */
using System.Collections.Generic;

namespace PluginCore.Upload.Internal.RPC;

internal class PluginWeb_PropertyMappingDropdown
{
    public int PropertyMasterID;
    public string PropertyValue;

    public string SelectedValue;
    public bool AllowCustomValue;
    public List<string> Entries;

    public PluginWeb_PropertyMappingDropdown SetValue(int id, string propertyValue, List<string> entries,
        string selectedValue = null)
    {
        PropertyMasterID = id;
        PropertyValue = propertyValue;
        Entries = entries;
        // SelectedValue resets to null when omitted; AllowCustomValue is left untouched.
        SelectedValue = selectedValue;
        return this;
    }
}
