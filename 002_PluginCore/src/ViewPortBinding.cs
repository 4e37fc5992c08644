/*
 * Carries a file's active view port selection through an upload session as get/set pairs.
 * OnBeforeApply, an override of an UploadSession hook, reads the dropdown entry selected for the
 * single file in UploadModel.Files and writes that entry's numeric Id onto the file.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class ViewPortBinding : UploadSession
{
	private int? activeViewPortId;

	private string displayValue;

	private List<string> values;

	private string entryId;

	private string label;

	public int? GetActiveViewPortId()
	{
		return activeViewPortId;
	}

	public void SetActiveViewPortId(int? value)
	{
		activeViewPortId = value;
	}

	public string GetDisplayValue()
	{
		return displayValue;
	}

	public void SetDisplayValue(string value)
	{
		displayValue = value;
	}

	public List<string> GetValues()
	{
		return values;
	}

	public void SetValues(List<string> value)
	{
		values = value;
	}

	public string GetEntryId()
	{
		return entryId;
	}

	public void SetEntryId(string value)
	{
		entryId = value;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	protected override void OnBeforeApply(BuildingUploadState session)
	{
		// SingleOrDefault gives null when there are no files, so nothing changes, and throws when
		// there is more than one.
		PluginWeb_File file = Enumerable.SingleOrDefault(UploadModel.Files);
		if (file != null)
		{
			CAD_DropdownEntry selectedEntry = FileAssetTypeProperty.GetSelectedEntry(file);
			SetDisplayValue(selectedEntry?.DisplayValue);
			int value;
			// A missing entry or a non-numeric Id yields null; an Id of "12" yields 12.
			int? viewPortId = (int.TryParse(selectedEntry?.Id, out value) ? new int?(value) : default(int?));
			SetActiveViewPortId(viewPortId);
			file.ActiveViewPortID = GetActiveViewPortId();
		}
	}
}
