/*
 * Runs a web panel that pairs each view definition in the upload model with a building level.
 * BuildDropdownLevels turns the model's views into LevelItem rows. It then reads the building's
 * existing levels that have an elevation and gives each row a dropdown of those levels, adding the
 * shared newLevelEntry where a new level is possible. ValidateElevations rejects a new level that
 * sits too close to an existing one. SaveLevelChanges then writes the chosen or newly built level
 * into each view and republishes the matching view and drawing files. Dropdown entries are told
 * apart by Key, so newLevelEntry is found by its key rather than by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.Upload.RPC.Commands;
using PluginCore.Upload.RPC.Models;
using PluginCore.RPC;

internal sealed class LevelSelectionPanel : PageBase
{
	/// <summary>
	/// Holds delegates in static fields that are created on first use, so the mapper and both
	/// filters are built once and reused on later calls.
	/// </summary>
	[System.Serializable]
	private sealed class DelegateCache
	{
		public static readonly LevelSelectionPanel.DelegateCache Instance = new LevelSelectionPanel.DelegateCache();

		public static Func<ViewDefinition, LevelItem> ItemMapper;

		public static Func<ViewLevel, bool> LevelFilter;

		public static Predicate<BasePropertyDefinition> ButtonFilter;

		internal LevelItem MapItem(ViewDefinition view)
		{
			LevelItem item = new LevelItem
			{
				Name = view.Name,
				Guid = view.GetDescription()
			};
			item.dhu(view.GetScale());
			item.dhw(view.GetUnit());
			// The dropdown slot starts empty here; AssignDropdowns later passes the real dropdown
			// to dhy.
			item.dhy(null);
			item.dic(view.GetLevel());
			return item;
		}

		internal bool HasElevation(ViewLevel level)
		{
			return level.Elevation.HasValue;
		}

		internal bool IsMatchingType(BasePropertyDefinition definition)
		{
			// Matches property definitions whose master id is -995; SaveLevelChanges takes the
			// first match from the model's definitions.
			return definition.GetMasterId() == -995;
		}
	}

	/// <summary>
	/// Stores the selected id so that MatchesGuid can be handed to List.Find as a predicate.
	/// </summary>
	private sealed class GuidHolder
	{
		public string Guid;

		internal bool MatchesGuid(WebEntry entry)
		{
			return entry.Guid == Guid;
		}
	}

	private readonly UploadPluginBase plugin;

	/// <summary>
	/// The key is the hash of the entry's display text. HasNewLevelSelected and IsNewLevelEntry
	/// compare against this key.
	/// </summary>
	private readonly CAD_DropdownEntry newLevelEntry = new CAD_DropdownEntry
	{
		DisplayValue = StringTable.cxg(-417567964),
		Key = StringTable.cxg(-417567964).GetHashCode(),
		Id = null
	};

	public LevelSelectionPanel(UploadPluginBase plugin, WebView view) : base(plugin, view, 300, 450)
	{
		this.plugin = plugin;

		// The web view's address is the owner key and this panel's view path, joined with a
		// separator string from the table.
		view.Source = new Uri(string.Join(StringTable.cxg(-417466863), plugin.bgj().GetOwnerKey(), ViewPath()));
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string ViewPath()
	{
		return StringTable.cxg(-417567948);
	}

	public override void RegisterCommands(WebView view)
	{
		LevelMappingServiceCommands o = new LevelMappingServiceCommands(this);
		view.gks(o);
	}

	/// <summary>
	/// Builds the rows first, then the level list, then fills each row's dropdown; the rows are
	/// returned to the caller.
	/// </summary>
	public List<LevelItem> BuildDropdownLevels()
	{
		List<LevelItem> list = GetLevelItems();
		List<ViewLevel> list2 = GetExistingLevels();
		AssignDropdowns(list, list2);
		return list;
	}

	private List<LevelItem> GetLevelItems()
	{
		return plugin.GetUploadModel().bja().Select(LevelSelectionPanel.DelegateCache.ItemMapper ?? (LevelSelectionPanel.DelegateCache.ItemMapper = LevelSelectionPanel.DelegateCache.Instance.MapItem)).ToList();
	}

	private List<ViewLevel> GetExistingLevels()
	{
		// The mapping is looked up by building id and building model id. A null mapping or a null
		// level list yields an empty list, so the dropdowns then offer no existing levels.
		LevelMapping levelMapping = plugin.bgx().fif().lik(plugin.GetUploadModel().bjc().BuildingID, plugin.GetUploadModel().bjc().BuildingModelID);
		if (levelMapping == null || levelMapping.Levels == null)
		{
			return new List<ViewLevel>();
		}
		List<ViewLevel> levels = levelMapping.Levels;
		Func<ViewLevel, bool> predicate;
		// Levels without an elevation are dropped here. This is what lets CreateDropdown and
		// ValidateElevations read Elevation.Value without a check.
		if ((predicate = LevelSelectionPanel.DelegateCache.LevelFilter) == null)
		{
			predicate = (LevelSelectionPanel.DelegateCache.LevelFilter = LevelSelectionPanel.DelegateCache.Instance.HasElevation);
		}
		return levels.Where(predicate).ToList();
	}

	private void AssignDropdowns(List<LevelItem> items, List<ViewLevel> levels)
	{
		foreach (LevelItem lC in items)
		{
			CAD_Dropdown dropdown = CreateDropdown(levels);
			// The row already carries a level. If that level is not among the existing levels, an
			// extra entry is added for it, labelled the same way as CreateDropdown labels its
			// entries. The new-level entry is also put first, with the row's name as its Details.
			if (lC.dib() != null)
			{
				if (!levels.Exists((ViewLevel ID) => ID.ExternalID == lC.dib().ExternalID))
				{
					int key = GetEntryKey(lC.dib().ExternalID);
					dropdown.Entries.Add(new CAD_DropdownEntry
					{
						DisplayValue = lC.dib().Name + StringTable.cxg(-417501626) + lC.dib().Elevation?.ToString(StringTable.cxg(-417501607), System.Globalization.CultureInfo.InvariantCulture) + StringTable.cxg(-417567970),
						Key = key,
						Id = lC.dib().ExternalID,
						Details = null
					});
					dropdown.Entries.Insert(0, newLevelEntry);
					dropdown.Entries[0].Details = lC.Name;
				}
				// The row's own level is selected by matching Id; Find returns null when no entry
				// has that Id.
				dropdown.SelectedEntry = dropdown.Entries.Find((CAD_DropdownEntry c) => c.Id == lC.dib().ExternalID);
			}
			else
			{
				// A row with no level gets the new-level entry in first place and selected, and
				// its name is passed to dia.
				dropdown.Entries.Insert(0, newLevelEntry);
				dropdown.SelectedEntry = dropdown.Entries.Find(IsNewLevelEntry);
				lC.dia(lC.Name);
			}
			lC.dhy(dropdown);
		}
	}

	/// <summary>
	/// Makes one entry per level, labelled with the name plus the elevation formatted in the
	/// invariant culture and keyed by GetEntryKey. The first entry is selected by default; an empty
	/// level list leaves nothing selected.
	/// </summary>
	private CAD_Dropdown CreateDropdown(List<ViewLevel> levels)
	{
		List<CAD_DropdownEntry> list = new List<CAD_DropdownEntry>();
		foreach (ViewLevel item in levels)
		{
			string text = item.Name + StringTable.cxg(-417501626) + item.Elevation.Value.ToString(StringTable.cxg(-417501607), System.Globalization.CultureInfo.InvariantCulture) + StringTable.cxg(-417567970);
			list.Add(mf.duj(GetEntryKey(item.ExternalID), text, null, item.ExternalID));
		}
		CAD_Dropdown dropdown = new CAD_Dropdown();
		AssetTypeExtensions.SetEntries(dropdown, list);
		dropdown.SelectedEntry = dropdown.SelectedEntry ?? list.FirstOrDefault();
		return dropdown;
	}

	public bool ValidateElevations(List<LevelItem> items)
	{
		// Only the first row whose selection is the new-level entry is checked; if no row has it
		// selected, the check passes.
		LevelItem lC = items.Find(HasNewLevelSelected);
		if (lC == null)
		{
			return true;
		}
		foreach (ViewLevel ID in GetExistingLevels())
		{
			// The elevations clash when they are within 0.2 of each other. For example, an
			// existing level at 3.0 and a new level at 3.15 differ by 0.15, so a warning is
			// dispatched and false is returned.
			if (System.Math.Abs(ID.Elevation.Value - lC.dht()) <= 0.2)
			{
				plugin.GetDispatcher().kod(StringTable.cxg(-417567984) + lC.dhx().SelectedEntry.Details + StringTable.cxg(-417567902) + ID.Name, CommandCatalog.CommandArgs.warning, 10000);
				return false;
			}
		}
		return true;
	}

	public void SaveLevelChanges(List<LevelItem> items)
	{
		foreach (LevelItem lC in items)
		{
			CAD_DropdownEntry selectedEntry = lC.dhx().SelectedEntry;

			// Finds the row's view by comparing descriptions, because MapItem set each row's Guid
			// from view.GetDescription().
			ViewDefinition ud = plugin.GetUploadModel().bja().Find((ViewDefinition v) => v.GetDescription() == lC.Guid);

			// For a new level, the level is built from the row's dhz value and dht elevation. Its
			// external id is derived from the view description and the model's ExternalID through
			// SignIfNeeded.
			if (selectedEntry.Key == newLevelEntry.Key)
			{
				ViewLevel item = new ViewLevel
				{
					Name = lC.dhz(),
					ExternalID = SignatureHelper.SignIfNeeded(ud.GetDescription(), plugin.GetUploadModel().bjc().ExternalID, null),
					Elevation = lC.dht(),
					DefaultDrawingExternalID = null,
					DefaultDrawingName = null,
					UserType = LevelUserTypeEnum.Invalid
				};
				ud.SetLevel(item);
			}
			else
			{
				// An existing level is matched by the selected entry's Id; if nothing matches, the
				// view's level is left as it was.
				ViewLevel viewLevel = GetExistingLevels().Find((ViewLevel level) => level.ExternalID == selectedEntry.Id);
				if (viewLevel != null)
				{
					ud.SetLevel(viewLevel);
				}
			}

			List<PluginWeb_File> files = plugin.GetUploadModel().bil.FindAll((PluginWeb_File file) => file.FileAssetType == AssetType.View || file.FileAssetType == AssetType.Drawing);

			BasePropertyDefinition definition = plugin.GetUploadModel().bkf().Find(LevelSelectionPanel.DelegateCache.ButtonFilter ?? (LevelSelectionPanel.DelegateCache.ButtonFilter = LevelSelectionPanel.DelegateCache.Instance.IsMatchingType));
			List<PluginWeb_File> list = new List<PluginWeb_File>();
			foreach (PluginWeb_File item2 in files)
			{
				string errorMsg = string.Empty;
				// A View file whose Guid equals the view's GetUnit value is kept if the definition
				// check passes; either way the loop moves on.
				if (item2.FileAssetType == AssetType.View && item2.Guid == ud.GetUnit())
				{
					if (definition.__ne82958269ebee2463318a5b2(plugin, item2, ud.GetDescription(), ref errorMsg))
					{
						list.Add(item2);
					}
					continue;
				}

				GuidHolder holder = new GuidHolder();

				WebPluginData data = plugin.GetUploadModel().bkp(item2.Guid);
				// Files whose plugin data has no items are skipped.
				if (data.GetItems() == null || data.GetItems().Count == 0)
				{
					continue;
				}

				holder.Guid = DropdownPropertyDefinition.GetSelectedId(item2);

				// Any other file is kept only when it has a non-empty selected id, the data item
				// with that id carries this view's description, and the definition check passes.
				if (!(holder.Guid == string.Empty) && data.GetItems().Find(holder.MatchesGuid)?.description == ud.GetDescription() && definition.__ne82958269ebee2463318a5b2(plugin, item2, ud.GetDescription(), ref errorMsg))
					list.Add(item2);
			}
			// Publishing happens once per row, with the files gathered for that row's view.
			plugin.PublishWebFiles(list, WindowHost.ClientTarget.Static);
		}
	}

	public static PluginWeb_CustomButton CreateCustomButton()
	{
		return new PluginWeb_CustomButton
		{
			CustomSettingsMenu = StringTable.cxg(-417567914),
			Icon = StringTable.cxg(-417567581),
			Name = Localizer.dbp(StringTable.cxg(-417501403)),
			Placement = ButtonPlacement.Default
		};
	}

	public static bool IsLevelAllowed(UploadPluginBase plugin)
	{
		int buildingID = plugin.GetUploadModel().bjc().BuildingID;

		int buildingModelID = plugin.GetUploadModel().bjc().BuildingModelID;

		// Reports the LevelsAllowed flag for the current building and building model pair.
		return plugin.bgx().fif().lin(buildingID, buildingModelID).LevelsAllowed;
	}

	private int GetEntryKey(string externalId)
	{
		// The same external id always gives the same key within one process, so entry keys can be
		// compared while the panel is open.
		int num = unchecked(-1407724873 * -1521134295);
		return num + externalId.GetHashCode();
	}

	private bool IsNewLevelEntry(CAD_DropdownEntry entry)
	{
		return entry.Key == newLevelEntry.Key;
	}

	private bool HasNewLevelSelected(LevelItem item)
	{
		return item.dhx().SelectedEntry.Key == newLevelEntry.Key;
	}
}
