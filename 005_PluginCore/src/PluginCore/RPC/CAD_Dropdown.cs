/*
 * Dropdown state with its entries, the chosen entry and key, and OriginalKey kept beside
 * SelectedKey so callers can compare the two.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PluginCore.RPC
{
	[ComVisible(false)]
	public class CAD_Dropdown
	{
		public string Value { get; set; }
		public int? SelectedKey { get; set; }
		public int? OriginalKey { get; set; }
		public CAD_DropdownEntry SelectedEntry { get; set; }
		public List<CAD_DropdownEntry> Entries { get; set; }
	}

	[ComVisible(false)]
	public class CAD_DropdownEntry
	{
		public int? Key { get; set; }
		public string DisplayValue { get; set; }
		public string Details { get; set; }
		public string Id { get; set; }
	}
}
