/*
 * Defines an upload column whose value is a dropdown chosen separately for each file. ApplyToFiles
 * builds that dropdown according to the file's asset type. Model and IFC files take their entries
 * from a model view's items. Drawing files take theirs from a sheet's records plus one fixed extra
 * entry. TryValidateFile selects an entry by its integer key and passes a derived id on to the
 * column with definition id -995. The static getters read the selection back through the same id
 * -997. The two shared extra entries are built once in the static constructor, and their hash
 * codes serve as dropdown keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class FileAssetTypeProperty : FileUploadPolicy
{

	/// <summary>
	/// IsModelFile compares selected display values against this field. Static field initializers
	/// run before the static constructor, so NonBimEntry copies this value once and keeps it if the
	/// field is changed later.
	/// </summary>
	public static string ModelTypeName = StringResolver.Decode(344130214);

	/// <summary>
	/// This entry is added only to model dropdowns built with includeNonBim true. Its label, a
	/// random GUID made per process, is its dropdown id, and its hash code is its key.
	/// </summary>
	private static readonly WebItemData NonBimEntry;
	/// <summary>
	/// This entry is appended to every drawing dropdown, with its empty Guid as the id.
	/// TryValidateFile recognizes it by its hash code key.
	/// </summary>
	private static readonly WebAbstractRecord HeadlessRevitEntry;

	/// <summary>
	/// The translation runs once per instance. The text is also written into the Details of the
	/// auto-selected model entry.
	/// </summary>
	private readonly string displayName = SettingsCatalog.Translate(StringResolver.Decode(344130224));

	static FileAssetTypeProperty()
	{
		NonBimEntry = new WebItemData
		{
			Name = ModelTypeName,
			Guid = Guid.NewGuid().ToString()
		};
		NonBimEntry.SetLabel(Guid.NewGuid().ToString());

		HeadlessRevitEntry = new WebAbstractRecord
		{
			Name = StringResolver.Decode(344130258),
			Guid = string.Empty
		};
		HeadlessRevitEntry.SetValue(StringResolver.Decode(344084849));
	}

	#region Overrides of FileUploadPolicy

	public override string GetDisplayName()
	{
		return displayName;
	}

	public override bool RequiresFolder()
	{
		return true;
	}

	/// <summary>
	/// The static getters below pass the literal -997 to GetPropertyIfExists, so they must stay
	/// equal to this value.
	/// </summary>
	public override int GetPropertyDefinitionId()
	{
		return -997;
	}

	public override List<AssetType> GetAssetTypes()
	{
		return new List<AssetType>
		{
			AssetType.Model,
			AssetType.IFC,
			AssetType.Drawing
		};
	}

	public override int GetMaxFileCount()
	{
		return 150;
	}

	public override int GetMinFileCount()
	{
		return 10;
	}

	public override PluginCore.RPC.PropertyTypeEnum GetPropertyType()
	{
		return PluginCore.RPC.PropertyTypeEnum.Enum;
	}

	/// <summary>
	/// The dropdown and text values start null here. ApplyToFiles fills the dropdown for each file.
	/// </summary>
	public override PluginCore.RPC.CAD_BoxProperty CreateBoxProperty()
	{
		return new PluginCore.RPC.CAD_BoxProperty
		{
			DisplayValue = GetDisplayName(),
			Name = GetDisplayName(),
			PropertyName = GetDisplayName(),
			RequiredForAssetTypes = AssetTypeConversions.ToAssetTypes(GetAssetTypes()),
			PropertyDefinitionMasterID = GetPropertyDefinitionId(),
			IsEditable = RequiresFolder(),
			PropertyType = GetPropertyType(),
			DropdownValue = null,
			TextValue = null
		};
	}

	public override bool CanApply(UploadControllerBase form)
	{
		return true;
	}

	public static bool IsModelFile(PluginWeb_File file)
	{
		return GetSelectedName(file) == ModelTypeName;
	}

	/// <summary>
	/// The result is null when the file, the property, the dropdown or the selection is missing.
	/// </summary>
	public static string GetSelectedName(PluginWeb_File file)
	{
		CAD_BoxProperty prop = file?.GetPropertyIfExists(-997);
		// A dropdown with no selection also yields null.
		return prop?.DropdownValue?.SelectedEntry?.DisplayValue;
	}

	public static string GetSelectedId(PluginWeb_File file)
	{
		CAD_BoxProperty prop = file?.GetPropertyIfExists(-997);
		return prop?.DropdownValue?.SelectedEntry?.Id;
	}

	public static CAD_DropdownEntry GetSelectedEntry(PluginWeb_File file)
	{
		var prop = file?.GetPropertyIfExists(-997);
		return prop?.DropdownValue?.SelectedEntry;
	}

	public override void ApplyToFiles(UploadControllerBase form, List<PluginWeb_File> files)
	{
		var bim = form.GetState().GetExportSettings().BuildingModel;
		// Sheets come before views in this list, so Find returns a sheet before a view with the
		// same external id.
		var drawing = form.GetState().GetExportSettings().Sheets.Concat<ViewFragment>(form.GetState().GetExportSettings().Views).ToList();
		foreach (var file in files)
		{
			var modelTypeProp = FindBoxProperty(file);
			// Files without this column are skipped entirely, including the null-dropdown log
			// below.
			if (modelTypeProp == null) { continue; }

			// Now Set dynamic property
			if (file.FileAssetType == AssetType.Model)
			{
				var model = form.GetState().FindViewByGuid(file.Guid);
				var initialselection = EnsureBeforeDelimiter(bim?.MainUpload?.GeometrySelection);
				InstallModelDropdown(modelTypeProp, model, initialselection, true);
			}
			else if (file.FileAssetType == AssetType.IFC)
			{
				// look for parent
				var parent = form.GetState().UploadedFiles.Find(n => n.FileAssetType == AssetType.Model);
				if (parent != null)
				{
					var model = form.GetState().FindViewByGuid(parent.Guid);
					InstallModelDropdown(modelTypeProp, model, null, false);
				}
				else
				{
					ErrorLogger.GetInstance().Log(StringResolver.Decode(344130247) + file.Name + StringResolver.Decode(344129815), null, false, false);
				}
			}
			else if (file.FileAssetType == AssetType.Drawing)
			{
				var drawingmodel = form.GetState().FindSheetByGuid(file.Guid);
				var drawingview = drawing.Find(n => n.DrawingExternalID == file.ExternalID);
				var initialselection = drawingview != null ? EnsureBeforeDelimiter(drawingview.GeometrySelection) : null;
				InstallModelDrawingDropdown(modelTypeProp, drawingmodel, initialselection, form.GetState().GetBuildingModel().ExternalID);
			}

			// This logs any file still without a dropdown, such as an IFC file with no model file
			// or another asset type seen for the first time.
			if (modelTypeProp.DropdownValue == null)
			{ ErrorLogger.GetInstance().Log(StringResolver.Decode(344129837) + file.Name + StringResolver.Decode(344129919), null, false, false); }
		}
	}

	/// <summary>
	/// Selection order: an empty string selects the non-BIM entry, a non-empty value selects the
	/// entry with that id if found, null selects the entry matching the flagged item, and otherwise
	/// the first entry is selected.
	/// </summary>
	private void InstallModelDropdown(CAD_BoxProperty prop, ReportSection model, string initialSelection, bool includeNonBim)
	{
		var list = DropdownHelpers.CreateDropdown(model.GetItems());
		if (includeNonBim) { DropdownHelpers.AddEntry(list, NonBimEntry.GetHashCode(), NonBimEntry.Name, null, NonBimEntry.GetLabel()); }

		// The first flagged item is the default. Its entry gets displayName in Details even when
		// another entry ends up selected.
		var defaultType = model.GetItems().Find(n => n.GetFlag());
		var autoSelect = list.Entries.Find(n => n.Id == defaultType?.GetLabel());
		if (autoSelect != null) { autoSelect.Details = displayName; }

		if (initialSelection != null)
		{
			// When includeNonBim is false the non-BIM entry is absent, so Find returns null and
			// the selection is set to null.
			if (initialSelection == string.Empty)
			{
				var sel = list.Entries.Find(n => n.Id == NonBimEntry.GetLabel());
				list.SelectedEntry = sel;
			}
			else
			{
				var sel = list.Entries.Find(n => (n.Id == initialSelection));
				if (sel != null) { list.SelectedEntry = sel; }
			}
		}
		else if (autoSelect != null)
		{
			list.SelectedEntry = autoSelect;
		}
		else
		{
			list.SelectedEntry = list.Entries.Count > 0 ? list.Entries[0] : null;
		}

		// finally, update dynamic prop
		prop.DropdownValue = list;
	}

	private void InstallModelDrawingDropdown(CAD_BoxProperty prop, WebPluginData drawing, string initialSelection, string ewexternalid)
	{
		var list = DropdownHelpers.CreateDropdownFromData<WebAbstractRecord>(drawing.GetItems());
		DropdownHelpers.AddEntry(list, HeadlessRevitEntry.GetHashCode(), HeadlessRevitEntry.Name, null, HeadlessRevitEntry.Guid);

		if (initialSelection != null)
		{
			// An entry matches when its raw id or the value HashIfMarked returns for it with the
			// building model's external id equals the selection.
			var sel = list.Entries.Find(n => n.Id == initialSelection || SaltedHasher.HashIfMarked(n.Id, ewexternalid, null) == initialSelection);
			if (sel != null) { list.SelectedEntry = sel; }
		}
		else
		{
			// The headless entry is last, so it is chosen here only when the sheet has no records.
			list.SelectedEntry = list.Entries.Count > 0 ? list.Entries[0] : null;
		}

		// finally, update dynamic prop
		prop.DropdownValue = list;
	}

	private string EnsureBeforeDelimiter(string selection)
	{
		// Only the text before the first delimiter is kept. A selection that starts with the
		// delimiter becomes empty, which InstallModelDropdown treats as the non-BIM choice.
		if (selection != null && selection.Contains(StringResolver.Decode(344077573)))
		{
			selection = selection.Substring(0, selection.IndexOf(StringResolver.Decode(344077573)));
		}
		return selection;
	}

	public override bool TryValidateFile(UploadControllerBase form, PluginWeb_File file, object value, ref string msg)
	{
		var success = false;
		var modelTypeProp = FindBoxProperty(file);
		if (modelTypeProp != null)
		{
			// Convert.ToInt32 throws on values that cannot convert. The result is compared with
			// entry keys, which are hash codes for the extra entries.
			var newid = Convert.ToInt32(value);
			var modelTypeEntry = modelTypeProp.DropdownValue.Entries.Find(n => n.Key == newid);
			if (modelTypeEntry == null) { return false; }
			modelTypeProp.DropdownValue.SelectedEntry = modelTypeEntry;
			// The method returns true from this point, even if forwarding to column -995 fails;
			// only msg reports that failure.
			success = true;

			// Get Model Type Id
			var id = string.Empty;
			// The headless choice maps to the level column's clearing id; other choices use the
			// matching drawing record description, else empty.
			if (modelTypeEntry.Key == HeadlessRevitEntry.GetHashCode())
			{ id = CommonStrings.InstanceId; }
			else
			{
				var record = form.GetState().FindSheetByGuid(file.Guid)?.GetItems()?.Find(n => n.Guid == modelTypeProp.DropdownValue.SelectedEntry.Id);
				if (record != null)
				{ id = record.Description ?? string.Empty; }
			}

			// The result of this nested call is ignored; only msg carries its outcome.
			var modelsimple = form.GetState().GetColumns().Find(n => n.GetPropertyDefinitionId() == -995);
			if (modelsimple != null)
			{ modelsimple.TryValidateFile(form, file, id, ref msg); }
			else
			{ msg = file.Name + StringResolver.Decode(344129926); }
		}
		else
		{ msg = msg + file.Name + StringResolver.Decode(344130000); }

		return success;
	}

	public override string GetDisplayPath(PluginWeb_File file)
	{
		return GetSelectedName(file);
	}


	#endregion
}
