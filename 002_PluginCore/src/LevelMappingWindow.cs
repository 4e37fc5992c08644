/*
 * Builds and saves a mapping between exported blocks' levels and the building levels stored on the
 * service, for a web view that reaches this window through a registered
 * LevelMappingServiceCommands object. BuildViewModel turns each export block into a
 * CaptureViewOptions and then gives it its own dropdown of server levels. ValidateElevations and
 * SaveLevelAssignments later read the user's dropdown selections back. One shared nullEntry,
 * recognised by its Key, marks "create a new level from this block". Saving writes the chosen or
 * newly built ViewLevel into the block and refreshes the block's view and drawing files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;
using PluginCore.Upload.RPC.Commands;

internal sealed class LevelMappingWindow : ViewRequest
{
	readonly UploadControllerBase logicData;
	/// <summary>
	/// The same instance is inserted into every dropdown, so writing its Details changes it
	/// everywhere. Callers compare entries by Key rather than by reference.
	/// </summary>
	readonly CAD_DropdownEntry nullEntry = new CAD_DropdownEntry() { DisplayValue = StringResolver.Decode(344145050), Key = StringResolver.Decode(344145050).GetHashCode(), Id = null };
	#region Constructors

	public LevelMappingWindow(UploadControllerBase logicData, ServiceWebView webBrowserControl)
		: base(logicData, webBrowserControl, 300, 450)
	{
		this.logicData = logicData;
		// The page address is the host title and the content name joined with a decoded separator.
		webBrowserControl.Source = new Uri(string.Join(StringResolver.Decode(344105391), new string[] {
			logicData.GetCommandHost().GetHostTitle(),
			GetContentName()
		}));
	}

	#endregion

	#region Private Methods
	protected override string GetContentName()
	{
		return StringResolver.Decode(344145034);
	}

	public override void ConfigureChannel(ServiceWebView webView)
	{
		LevelMappingServiceCommands levelMappingServiceCommands = new LevelMappingServiceCommands(this);
		webView.TryRegisterService<LevelMappingServiceCommands>(levelMappingServiceCommands);
	}


	/// <summary>
	/// Get Converted Revit Level DAtas.
	/// </summary>
	public List<CaptureViewOptions> BuildViewModel()
	{
		List<CaptureViewOptions> convertedlevels = GetConvertedLevels();
		List<ViewLevel> list = GetBuildingLevels();
		SetBuildingDataInLevel(convertedlevels, list);
		return convertedlevels;
	}

	/// <summary>
	/// Get Revit Level Data.
	/// </summary>
	private List<CaptureViewOptions> GetConvertedLevels()
	{
		// Guid carries GetSummary(), which SaveLevelAssignments uses to find the block again. The
		// label carries GetAuthor(), which is matched against view file Guids. The dropdown stays
		// null until SetBuildingDataInLevel fills it.
		return logicData.GetState().GetExportBlocks().Select(info =>
		{
			CaptureViewOptions level = new CaptureViewOptions
			{
				Name = info.Name,
				Guid = info.GetSummary()
			};
			level.SetScale(info.GetVersion());
			level.SetLabel(info.GetAuthor());
			level.SetDropdown(null);
			level.SetLevel(info.GetViewLevel());
			return level;
		}).ToList();
	}

	/// <summary>
	/// Get Building Level Data.
	/// </summary>
	private List<ViewLevel> GetBuildingLevels()
	{
		// Each call repeats the GetLevelMapping request. A null mapping or null level list yields
		// an empty list.
		LevelMapping levelMapping = logicData.GetSessionInfo().GetService().GetLevelMapping(logicData.GetState().GetBuildingModel().BuildingID, logicData.GetState().GetBuildingModel().BuildingModelID);
		if (levelMapping != null && levelMapping.Levels != null)
		{
			// Levels without an elevation are dropped, which keeps the Elevation.Value reads in
			// GetLevelDropdown and ValidateElevations from throwing.
			return (from level in levelMapping.Levels
					where level.Elevation.HasValue
					select level).ToList<ViewLevel>();
		}

		return new List<ViewLevel>();
	}

	/// <summary>
	/// Level Data Binding.
	/// </summary>
	private void SetBuildingDataInLevel(List<CaptureViewOptions> revitLevelCollection, List<ViewLevel> LevelCollectionFromServer)
	{

		foreach (var current in revitLevelCollection)
		{
			// A new dropdown is built for each level so that one level's selection never changes
			// another's.
			CAD_Dropdown mappedDatums = GetLevelDropdown(LevelCollectionFromServer);
			if (current.GetLevel() != null)
			{
				var mappedDatum = LevelCollectionFromServer
					.Exists(level => (level.ExternalID == current.GetLevel().ExternalID));
				// The block's current level is missing from the server list, so it gets its own
				// entry. nullEntry is put on top, carrying this block's name in Details.
				if (!mappedDatum)
				{
					int key = GetCustomInt(current.GetLevel().ExternalID);
					mappedDatums.Entries.Add(new CAD_DropdownEntry
					{
						DisplayValue = current.GetLevel().Name + StringResolver.Decode(344078840) + current.GetLevel().Elevation?.ToString(StringResolver.Decode(344078823), CultureInfo.InvariantCulture) + StringResolver.Decode(344145056),
						Key = key,
						Id = current.GetLevel().ExternalID,
						Details = null
					});
					mappedDatums.Entries.Insert(0, nullEntry);
					mappedDatums.Entries[0].Details = current.Name;
				}
				// The entry whose Id equals the block's level ExternalID is selected, whether it
				// came from the server list or was added just above.
				mappedDatums.SelectedEntry = mappedDatums.Entries.Find(entry => entry.Id == current.GetLevel().ExternalID);
			}
			else
			{
				mappedDatums.Entries.Insert(0, nullEntry);
				mappedDatums.SelectedEntry = mappedDatums.Entries.Find(add => add.Key == nullEntry.Key);
				// The description becomes the name of the new level that SaveLevelAssignments
				// creates.
				current.SetDescription(current.Name);
			}
			current.SetDropdown(mappedDatums);
		}
	}

	private CAD_Dropdown GetLevelDropdown(List<ViewLevel> buildingLevels)
	{
		List<CAD_DropdownEntry> entries = new List<CAD_DropdownEntry>();
		foreach (ViewLevel current in buildingLevels)
		{
			// Display text is the name, then the elevation formatted with invariant culture,
			// between decoded separators.
			string id = current.Name + StringResolver.Decode(344078840) + current.Elevation.Value.ToString(StringResolver.Decode(344078823), CultureInfo.InvariantCulture) + StringResolver.Decode(344145056);
			int custInt = GetCustomInt(current.ExternalID);
			entries.Add(CustomColumnBuilder.CreateDropdownEntry(custInt, id, null, current.ExternalID));
		}
		CAD_Dropdown deck = new CAD_Dropdown();
		AssetTypeConversions.SetEntries(deck, entries);
		CAD_Dropdown dropdown = deck;
		// The first entry is the default only when SetEntries left no selection. An empty list
		// leaves the selection null.
		dropdown.SelectedEntry = dropdown.SelectedEntry ?? entries.FirstOrDefault<CAD_DropdownEntry>();
		return deck;
	}

	public bool ValidateElevations(List<CaptureViewOptions> ds)
	{
		// Every item needs a dropdown with a selected entry. Only the first item set to create a
		// new level is checked.
		CaptureViewOptions newLevel = ds.Find(level => level.GetDropdown().SelectedEntry.Key == nullEntry.Key);
		if (newLevel == null)
		{
			return true;
		}

		var collection = GetBuildingLevels();
		foreach (ViewLevel Current in collection)
		{
			double elevation = Current.Elevation.Value;
			// For example, a new level at 10.0 conflicts with a building level at 10.15
			// (difference 0.15), but not with one at 10.25.
			if (Math.Abs(elevation - newLevel.GetScale()) <= 0.2)
			{
				logicData.GetMessageRouter().Report(StringResolver.Decode(344145070) + newLevel.GetDropdown().SelectedEntry.Details + StringResolver.Decode(344145116) + Current.Name, MessageNotifier.MessageKind.warning, 10000);
				return false;
			}
		}
		return true;
	}

	public void SaveLevelAssignments(List<CaptureViewOptions> levelCollection)
	{
		foreach (CaptureViewOptions item in levelCollection)
		{
			CAD_DropdownEntry selectedEntry = item.GetDropdown().SelectedEntry;
			PluginInfo levelInfo = logicData.GetState().GetExportBlocks().Find(info => info.GetSummary() == item.Guid);
			// A new ViewLevel is built from the block. Its ExternalID comes from
			// SaltedHasher.HashIfMarked of the block summary and the building model's ExternalID.
			if (selectedEntry.Key == nullEntry.Key)
			{
				ViewLevel levelMappingItem = new ViewLevel()
				{
					Name = item.GetDescription(),
					ExternalID = SaltedHasher.HashIfMarked(levelInfo.GetSummary(), logicData.GetState().GetBuildingModel().ExternalID, null),
					Elevation = item.GetScale(),
					DefaultDrawingExternalID = null,
					DefaultDrawingName = null,
					UserType = LevelUserTypeEnum.Invalid
				};
				levelInfo.SetViewLevel(levelMappingItem);
			}
			else
			{
				// If no server level has the selected Id, the block keeps the level it already
				// had.
				var Level = GetBuildingLevels().Find(Levels => Levels.ExternalID == selectedEntry.Id);
				if (Level != null)
				{
					levelInfo.SetViewLevel(Level);
				}
			}
			List<PluginWeb_File> views = logicData.GetState().UploadedFiles.FindAll(x => x.FileAssetType == AssetType.View || x.FileAssetType == AssetType.Drawing);
			// The column whose property definition id is -995 supplies the TryValidateFile check
			// used for every file below.
			FileUploadPolicy levelNameHandlerService = logicData.GetState().GetColumns().Find(x => x.GetPropertyDefinitionId() == -995);
			List<PluginWeb_File> filteredViews = new List<PluginWeb_File>();
			foreach (PluginWeb_File Current in views)
			{
				string currentErrorMessage = string.Empty;
				// A view belongs to this block when its Guid equals the block's author value.
				// Other views and all drawings are matched through their sheet instead.
				if (Current.FileAssetType == AssetType.View && Current.Guid == levelInfo.GetAuthor())
				{
					if (levelNameHandlerService.TryValidateFile(logicData, Current, levelInfo.GetSummary(), ref currentErrorMessage))
					{
						filteredViews.Add(Current);
					}
				}
				else
				{
					WebPluginData pluginData = logicData.GetState().FindSheetByGuid(Current.Guid);
					if (pluginData.GetItems() != null && pluginData.GetItems().Count != 0)
					{
						string levelName = FileAssetTypeProperty.GetSelectedId(Current);
						// An empty selected id skips the lookup; a non-empty id with no matching
						// item leaves the file out of the batch.
						if (levelName != string.Empty && pluginData.GetItems().Find(x => x.Guid == levelName)?.Description == levelInfo.GetSummary() && levelNameHandlerService.TryValidateFile(logicData, Current, levelInfo.GetSummary(), ref currentErrorMessage))
						{
							filteredViews.Add(Current);
						}
					}
				}
			}
			// Runs once per level item, passing only the files that matched that level.
			logicData.UpdateAngularFiles(filteredViews, ModalWindowManager.LoadMode.Static);
		}
	}
	#endregion

	#region сustom method(s)
	public static PluginWeb_CustomButton CreateCustomButton()
	{
		return new PluginWeb_CustomButton
		{
			CustomSettingsMenu = StringResolver.Decode(344145128),
			Icon = StringResolver.Decode(344144669),
			Name = SettingsCatalog.Translate(StringResolver.Decode(344078491)),
			Placement = ButtonPlacement.Replace
		};
	}

	public static bool HasLevelsAllowed(UploadControllerBase logicData)
	{
		int buildingID = logicData.GetState().GetBuildingModel().BuildingID;
		int buildingModelID = logicData.GetState().GetBuildingModel().BuildingModelID;

		var response = logicData.GetSessionInfo().GetService().GetSiteRestrictions(buildingID, buildingModelID);
		// Returns the LevelsAllowed flag of the site restrictions for the current building and
		// model.
		return response.LevelsAllowed ? true : false;
	}

	private int GetCustomInt(string externalId)
	{
		// The constant seed is multiplied in an unchecked context, so it wraps instead of
		// throwing. Keys therefore differ only through ExternalID.GetHashCode(), which throws on
		// null. String hash codes are not guaranteed stable across processes, so keys are only
		// meaningful within one run.
		int hashCode = unchecked(-1407724873 * -1521134295);
		hashCode += externalId.GetHashCode();
		return hashCode;
	}

	#endregion

}
