/*
 * Builds CAD_Dropdown objects from lists of web items. Each item becomes one entry through
 * CustomColumnBuilder.CreateDropdownEntry, with the item's hash code as id and no category. The
 * entries are stored with AssetTypeConversions.SetEntries, and the first entry is preselected when
 * nothing else is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.RPC;
using PluginCore.Shared.Models;

internal static class DropdownHelpers
{
	public static void AddEntry(this CAD_Dropdown d, int? id, string name, string category, string tag)
	{
		d.Entries.Add(CustomColumnBuilder.CreateDropdownEntry(id, name, category, tag));
	}

	public static CAD_Dropdown CreateDropdown(List<WebItemData> list)
	{
		List<CAD_DropdownEntry> items = [];

		foreach (var item in list)
		{
			// The id is the object's hash code, so it identifies the item only while that hash
			// code stays the same. The tag comes from GetLabel.
			items.Add(CustomColumnBuilder.CreateDropdownEntry(item.GetHashCode(), item.Name, null, item.GetLabel()));
		}
		var ret = new CAD_Dropdown();
		AssetTypeConversions.SetEntries(ret, items);
		// This fills the selection only when SetEntries left none. An empty list gives a null
		// selection.
		ret.SelectedEntry ??= items.FirstOrDefault();
		return ret;
	}

	public static CAD_Dropdown CreateDropdownFromData<T>(List<T> list) where T : PluginWeb_AbstractData
	{
		List<CAD_DropdownEntry> items = [];

		foreach (var item in list)
		{
			// This version uses the item's Guid as the tag instead of a label.
			items.Add(CustomColumnBuilder.CreateDropdownEntry(item.GetHashCode(), item.Name, null, item.Guid));
		}
		var ret = new CAD_Dropdown();
		AssetTypeConversions.SetEntries(ret, items);
		ret.SelectedEntry ??= items.FirstOrDefault();
		return ret;
	}

	public static CAD_Dropdown CreateDropdownCopy(List<WebItemData> list)
	{
		List<CAD_DropdownEntry> items = [];

		foreach (var item in list)
		{
			items.Add(CustomColumnBuilder.CreateDropdownEntry(item.GetHashCode(), item.Name, null, item.GetLabel()));
		}
		var ret = new CAD_Dropdown();
		AssetTypeConversions.SetEntries(ret, items);
		ret.SelectedEntry ??= items.FirstOrDefault();
		return ret;
	}
}
