/*
 * Holds one property mapping dropdown: master ID, property value, selected value, entry list and a
 * flag for custom values.
 */
namespace PluginCore.Upload.Internal.RPC
{
	using System.Collections.Generic;

	internal class PluginWeb_PropertyMappingDropdown : object
	{
		public int PropertyMasterID;

		public string PropertyValue;

		public string SelectedValue;

		public bool AllowCustomValue;

		public List<string> Entries;

		/// <summary>
		/// Sets everything except AllowCustomValue and returns this for chaining; the entries list
		/// is stored as given, and SelectedValue becomes null when omitted.
		/// </summary>
		public PluginWeb_PropertyMappingDropdown SetValue(int id, string propertyValue, List<string> entries, string selectedValue = null)
		{
			this.PropertyMasterID = id;
			this.PropertyValue = propertyValue;
			this.Entries = entries;
			this.SelectedValue = selectedValue;
			PluginWeb_PropertyMappingDropdown pluginWEBPropertyMappingDropdown = this;
			return pluginWEBPropertyMappingDropdown;
		}
	}
}
