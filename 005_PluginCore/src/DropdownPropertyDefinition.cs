/*
 * Defines an editable dropdown upload property, keyed by master id -997, that applies to model,
 * IFC and drawing files. UpdateProperties goes through the files and builds each file's dropdown
 * from the upload model's data for its asset type. It then picks the selected entry from a view
 * fragment's geometry selection, with a marker suffix cut off. The static getters read that
 * selection back from a file. TrySetValue selects an entry by integer key and passes the matching
 * description on to the definition with master id -995. The static constructor builds the
 * synthetic master state and the empty entry, whose hash codes serve as their dropdown keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.ServiceModel;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal sealed class DropdownPropertyDefinition : BasePropertyDefinition
{
	/// <summary>
	/// Computed once per instance; it names the box property and is stamped onto the active state's
	/// entry in FillModelDropdown.
	/// </summary>
	private readonly string details = Localizer.dbp(StringTable.cxg(-417573618));

	/// <summary>
	/// HasDefaultSelection compares the selected entry's display value against this name.
	/// </summary>
	public static string DefaultName;

	/// <summary>
	/// Created once per process; its message is a fresh GUID string, and an empty geometry
	/// selection is matched against entry Ids using this message.
	/// </summary>
	private static readonly UploadState defaultState;

	/// <summary>
	/// Its hash code is the key TrySetValue uses to recognise the empty choice.
	/// </summary>
	private static readonly WebEntry emptyEntry;

	static DropdownPropertyDefinition()
	{
		// Must be set before defaultState is built, because defaultState copies it as its Name.
		DefaultName = StringTable.cxg(-417573608);
		defaultState = new UploadState
		{
			Name = DefaultName,
			Guid = Guid.NewGuid().ToString()
		};
		defaultState.SetMessage(Guid.NewGuid().ToString());
		emptyEntry = new WebEntry
		{
			Name = StringTable.cxg(-417573524),
			Guid = string.Empty
		};
		emptyEntry.SetLabel(StringTable.cxg(-417528113));
	}

	[SpecialName]
	public override string GetDetails()
	{
		return details;
	}

	[SpecialName]
	public override bool IsEditable()
	{
		return true;
	}

	[SpecialName]
	public override int GetMasterId()
	{
		// The static getters look the property up on files with this same literal.
		return -997;
	}

	[SpecialName]
	public override List<AssetType> GetAssetTypes()
	{
		return new List<AssetType> { AssetType.Model, AssetType.IFC, AssetType.Drawing };
	}

	[SpecialName]
	public override int GetDisplayWidth()
	{
		return 150;
	}

	[SpecialName]
	public override int GetDecimalPlaces()
	{
		return 10;
	}

	[SpecialName]
	public override PropertyTypeEnum GetPropertyType()
	{
		return PropertyTypeEnum.Enum;
	}

	public override CAD_BoxProperty CreateBoxProperty()
	{
		return new CAD_BoxProperty
		{
			DisplayValue = GetDetails(),
			Name = GetDetails(),
			PropertyName = GetDetails(),
			RequiredForAssetTypes = GetAssetTypes().ToAssetTypes(),
			PropertyDefinitionMasterID = GetMasterId(),
			IsEditable = IsEditable(),
			PropertyType = GetPropertyType(),
			DropdownValue = null,
			TextValue = null
		};
	}

	public override bool IsApplicableTo(UploadPluginBase plugin)
	{
		return true;
	}

	public static bool HasDefaultSelection(PluginWeb_File file)
	{
		return GetSelectedName(file) == DefaultName;
	}

	/// <summary>
	/// Returns null when the file, its -997 property or the dropdown is missing.
	/// </summary>
	public static string? GetSelectedName(PluginWeb_File file)
	{
		CAD_BoxProperty cAD_BoxProperty = file?.GetPropertyIfExists(-997);
		if (cAD_BoxProperty != null && cAD_BoxProperty.DropdownValue != null)
		{
			// A dropdown with no selection also yields null.
			return cAD_BoxProperty.DropdownValue.SelectedEntry?.DisplayValue;
		}
		return null;
	}

	public static string? GetSelectedId(PluginWeb_File file)
	{
		CAD_BoxProperty cAD_BoxProperty = file?.GetPropertyIfExists(-997);
		if (cAD_BoxProperty != null && cAD_BoxProperty.DropdownValue != null)
		{
			return cAD_BoxProperty.DropdownValue.SelectedEntry?.Id;
		}
		return null;
	}

	public static CAD_DropdownEntry? GetSelectedEntry(PluginWeb_File file)
	{
		CAD_BoxProperty cAD_BoxProperty = file?.GetPropertyIfExists(-997);
		if (cAD_BoxProperty != null && cAD_BoxProperty.DropdownValue != null)
		{
			return cAD_BoxProperty.DropdownValue.SelectedEntry;
		}
		return null;
	}

	public override void UpdateProperties(UploadPluginBase plugin, List<PluginWeb_File> files)
	{
		PluginCore.RPC.ViewBuildingModel viewBuildingModel = plugin.GetUploadModel().bjy().BuildingModel;
		// Sheets and views are merged so that a drawing can be matched to its fragment by external
		// ID.
		List<PluginCore.RPC.ViewFragment> list = plugin.GetUploadModel().bjy().Sheets.Concat(plugin.GetUploadModel().bjy().Views).ToList();
		foreach (PluginWeb_File file in files)
		{
			// Files that lack this property are skipped without logging.
			CAD_BoxProperty property = cad(file);
			if (property == null)
			{
				continue;
			}
			if (file.FileAssetType == AssetType.Model)
			{
				// A model file uses its own source, takes its selection from the main upload, and
				// gets the master entry added.
				AssetSource source = plugin.GetUploadModel().bkm(file.Guid);
				PluginCore.RPC.ViewFragment? main = viewBuildingModel?.MainUpload;
				string? geo = StripSuffix((main != null) ? main.GeometrySelection : null);
				FillModelDropdown(property, source, geo, useMasterAsInitialValue: true);
			}
			else if (file.FileAssetType == AssetType.IFC)
			{
				// An IFC file borrows the first model file's source, with no selection and no
				// master entry, so it falls back to the active state or the first entry.
				PluginWeb_File modelFile = plugin.GetUploadModel().bil.Find((PluginWeb_File dwg) => dwg.FileAssetType == AssetType.Model);
				if (modelFile != null)
				{
					AssetSource source2 = plugin.GetUploadModel().bkm(modelFile.Guid);
					FillModelDropdown(property, source2, null, useMasterAsInitialValue: false);
				}
				else
				{
					AppLogger.GetInstance().Log(StringTable.cxg(-417573511) + file.Name + StringTable.cxg(-417573207), null, false, false);
				}
			}
			else if (file.FileAssetType == AssetType.Drawing)
			{
				WebPluginData data = plugin.GetUploadModel().bkp(file.Guid);
				// If no fragment matches, the selection is null and the first entry is chosen.
				PluginCore.RPC.ViewFragment? viewFragment = list.Find((PluginCore.RPC.ViewFragment fragment) => fragment.DrawingExternalID == file.ExternalID);
				string? geo2 = StripSuffix((viewFragment != null) ? viewFragment.GeometrySelection : null);
				FillDrawingDropdown(property, data, geo2, plugin.GetUploadModel().bjc().ExternalID);
			}
			// Reached, for example, by an IFC file when no model file exists.
			if (property.DropdownValue == null)
			{
				AppLogger.GetInstance().Log(StringTable.cxg(-417573229) + file.Name + StringTable.cxg(-417573183), null, false, false);
			}
		}
	}

	/// <summary>
	/// With a null selection, picks the active state's entry, else the first entry, else none. An
	/// empty selection picks the master entry, or none when that entry was not added. Any other
	/// selection picks the entry with that Id; if none matches, the builder's default is left. For
	/// example, selection "abc" against Ids {"x","abc"} selects the second entry.
	/// </summary>
	private void FillModelDropdown(CAD_BoxProperty property, AssetSource source, string? selection, bool useMasterAsInitialValue)
	{
		CAD_Dropdown cAD_Dropdown = DropdownBuilder.ehx(source.iiu());
		if (useMasterAsInitialValue)
		{
			DropdownBuilder.ehw(cAD_Dropdown, defaultState.GetHashCode(), defaultState.Name, null, defaultState.GetMessage());
		}
		// If no state is active, activeState is null and the lookup compares Ids against null.
		UploadState activeState = source.iiu().Find((UploadState state) => state.IsActive());
		CAD_DropdownEntry cAD_DropdownEntry = cAD_Dropdown.Entries.Find((CAD_DropdownEntry entry) => entry.Id == activeState?.Guid);
		if (cAD_DropdownEntry != null)
		{
			cAD_DropdownEntry.Details = details;
		}
		if (selection != null)
		{
			if (selection == string.Empty)
			{
				CAD_DropdownEntry cAD_DropdownEntry2 = cAD_Dropdown.Entries.Find((CAD_DropdownEntry entry) => entry.Id == defaultState?.GetMessage());
				cAD_Dropdown.SelectedEntry = cAD_DropdownEntry2;
			}
			else
			{
				CAD_DropdownEntry cAD_DropdownEntry3 = cAD_Dropdown.Entries.Find((CAD_DropdownEntry entry) => entry.Id == selection);
				if (cAD_DropdownEntry3 != null)
				{
					cAD_Dropdown.SelectedEntry = cAD_DropdownEntry3;
				}
			}
		}
		else if (cAD_DropdownEntry != null)
		{
			cAD_Dropdown.SelectedEntry = cAD_DropdownEntry;
		}
		else
		{
			cAD_Dropdown.SelectedEntry = ((cAD_Dropdown.Entries.Count > 0) ? cAD_Dropdown.Entries[0] : null);
		}
		property.DropdownValue = cAD_Dropdown;
	}

	/// <summary>
	/// Always appends the empty entry. A selection matches either an entry's raw Id or that Id
	/// signed with externalId. An unmatched selection leaves the builder's default in place.
	/// </summary>
	private void FillDrawingDropdown(CAD_BoxProperty property, WebPluginData data, string? selection, string externalId)
	{
		CAD_Dropdown cAD_Dropdown = DropdownBuilder.ehy<WebEntry>(data.GetItems());
		DropdownBuilder.ehw(cAD_Dropdown, emptyEntry.GetHashCode(), emptyEntry.Name, null, emptyEntry.Guid);
		if (selection != null)
		{
			CAD_DropdownEntry cAD_DropdownEntry = cAD_Dropdown.Entries.Find((CAD_DropdownEntry entry) => entry.Id == selection || SignatureHelper.SignIfNeeded(entry.Id, externalId, null) == selection);
			if (cAD_DropdownEntry != null)
			{
				cAD_Dropdown.SelectedEntry = cAD_DropdownEntry;
			}
		}
		else
		{
			cAD_Dropdown.SelectedEntry = ((cAD_Dropdown.Entries.Count > 0) ? cAD_Dropdown.Entries[0] : null);
		}
		property.DropdownValue = cAD_Dropdown;
	}

	/// <summary>
	/// Cuts the string at the first occurrence of the marker, so "A" + marker + "B" becomes "A". A
	/// marker at the start yields an empty string, which selects the master entry for models. Null
	/// passes through unchanged.
	/// </summary>
	private string? StripSuffix(string? selection)
	{
		if (selection != null && selection.Contains(StringTable.cxg(-417504581)))
		{
			selection = selection.Substring(0, selection.IndexOf(StringTable.cxg(-417504581)));
		}
		return selection;
	}

	public override bool TrySetValue(UploadPluginBase plugin, PluginWeb_File file, object value, ref string message)
	{
		bool result = false;
		CAD_BoxProperty property = cad(file);
		if (property != null)
		{
			// Throws for values that cannot convert to int; the result is compared with each
			// entry's nullable Key.
			int requestedKey = Convert.ToInt32(value);
			CAD_DropdownEntry cAD_DropdownEntry = property.DropdownValue.Entries.Find((CAD_DropdownEntry entry) => entry.Key == requestedKey);
			if (cAD_DropdownEntry == null)
			{
				// Returns without touching message.
				return false;
			}
			property.DropdownValue.SelectedEntry = cAD_DropdownEntry;
			result = true;
			string description = string.Empty;
			int? key = cAD_DropdownEntry.Key;
			int num = emptyEntry.GetHashCode();
			// A null key counts as a non-empty choice and goes to the description lookup.
			if (!(key.GetValueOrDefault() == num & key.HasValue))
			{
				// The description comes from the web entry whose Guid equals the selected Id; a
				// null description becomes an empty string.
				WebEntry webEntry = plugin.GetUploadModel().bkp(file.Guid)?.GetItems()?.Find((WebEntry entry) => entry.Guid == property.DropdownValue.SelectedEntry.Id);
				if (webEntry != null)
				{
					WebEntry webEntry2 = webEntry;
					string text;
					if (webEntry2 == null)
					{
						text = null;
					}
					else
					{
						string entryDescription = webEntry2.description;
						text = ((entryDescription != null) ? entryDescription : string.Empty);
					}
					description = text;
				}
			}
			else
			{
				// Choosing the empty entry sends the clear token instead of a description.
				description = ViewLevelFileProperty.ClearToken;
			}
			// The dependent definition's own outcome does not change the returned result, which
			// stays true.
			BasePropertyDefinition definition = plugin.GetUploadModel().bkf().Find((BasePropertyDefinition other) => other.GetMasterId() == -995);
			if (definition != null)
			{
				definition.TrySetValue(plugin, file, description, ref message);
			}
			else
			{
				// Assignment here replaces any earlier message, while the missing-property case
				// below appends to it.
				message = file.Name + StringTable.cxg(-417573320);
			}
		}
		else
		{
			message = message + file.Name + StringTable.cxg(-417573266);
		}
		return result;
	}

	public override string? GetDisplayValue(PluginWeb_File file)
	{
		PluginWeb_File file2 = file;
		return GetSelectedName(file2);
	}
}
