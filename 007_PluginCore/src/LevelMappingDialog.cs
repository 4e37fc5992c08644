/*
 * Builds the rows of a level-mapping dialog and saves the choices made in them. Each building
 * level becomes a row with a dropdown of the stored mapping's levels that have an elevation. A
 * shared "new level" entry is added when a row has no current level, or when its level is missing
 * from the mapping. ValidateElevations rejects a new level placed too near an existing one.
 * SaveLevelSelections applies each row's choice to its building level and dispatches that row's
 * matching view and drawing files.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PluginCore;
using PluginCore.RPC;
using PluginCore.Upload;
using PluginCore.Upload.RPC.Commands;
using PluginCore.Upload.RPC.Models;

internal sealed class LevelMappingDialog : DialogWindowBase
{
  private readonly PluginContext context;
  /// <summary>
  /// Sentinel entry: its Key is the hash code of its own display string, and its Id is null.
  /// IsNewLevelEntry, HasNewLevelSelected and SaveLevelSelections detect a "new level" choice by
  /// comparing against this Key.
  /// </summary>
  private readonly CAD_DropdownEntry newLevelEntry = new CAD_DropdownEntry()
  {
    DisplayValue = ResourceDecoder.GetString(1125853589),
    Key = new int?(ResourceDecoder.GetString(1125853589).GetHashCode()),
    Id = null
  };

  protected override string __n5e928704acceb4ce5993268c() => ResourceDecoder.GetString(1125853573);

  public LevelMappingDialog(PluginContext pluginContext, DialogContent content)
    : base(pluginContext, content, 300, 450)
  {
    this.context = pluginContext;
    // The dialog source is the den().fai() string and the name from __n5e928704acceb4ce5993268c
    // joined by a decoded separator.
    content.Source = new Uri(string.Join(ResourceDecoder.GetString(1125823677), new string[2]
    {
      pluginContext.den().fai(),
      this.__n5e928704acceb4ce5993268c()
    }));
  }

  public override void __nab8f0f5c89ce0bebe305201f(DialogContent content)
  {
    LevelMappingServiceCommands mappingServiceCommands = new LevelMappingServiceCommands(this);
    content.els<LevelMappingServiceCommands>(mappingServiceCommands);
  }

  /// <summary>
  /// Rows must exist before AssignDropdowns runs. The mapped levels are fetched once and reused for
  /// every row's dropdown.
  /// </summary>
  public List<Level2> BuildLevelRows()
  {
    List<Level2> source1 = this.CreateRows();
    List<ViewLevel> list = this.GetMappedLevels();
    this.AssignDropdowns(source1, list);
    return source1;
  }

  private List<Level2> CreateRows()
  {
    List<BuildingLevel> list = this.context.kuw().lwa();
    // The delegate is cached in a static Lookups field on first use and reused by later calls.
    return list.Select<BuildingLevel, Level2>(LevelMappingDialog.Lookups.RowFactory ?? (LevelMappingDialog.Lookups.RowFactory = new Func<BuildingLevel, Level2>(LevelMappingDialog.Lookups.Instance.CreateRow))).ToList<Level2>();
  }

  private List<ViewLevel> GetMappedLevels()
  {
    // A missing mapping or a null Levels list yields an empty list rather than null, so callers
    // can iterate without checks.
    LevelMapping mapping = this.context.dfb().hju().guj(this.context.kuw().lwc().BuildingID, new int?(this.context.kuw().lwc().BuildingModelID));
    if (mapping == null || mapping.Levels == null)
      return new List<ViewLevel>();
    List<ViewLevel> levels = mapping.Levels;
    // Only levels with an elevation are kept, so CreateDropdown and ValidateElevations can read
    // Elevation.Value without a check.
    return levels.Where<ViewLevel>(LevelMappingDialog.Lookups.ElevationFilter ?? (LevelMappingDialog.Lookups.ElevationFilter = new Func<ViewLevel, bool>(LevelMappingDialog.Lookups.Instance.HasElevation))).ToList<ViewLevel>();
  }

  /// <summary>
  /// Each row gets its own dropdown. For example, with mapped levels A and B and a row whose csd()
  /// has ExternalID C, the entries become [new, A, B, C] and C is selected. A row whose csd() is
  /// null gets the sentinel at the front, selected, and its own name passed to csc.
  /// </summary>
  private void AssignDropdowns(List<Level2> rows, List<ViewLevel> levels)
  {
    foreach (Level2 row in rows)
    {
      LevelMappingDialog.LevelMatcher matcher = new LevelMappingDialog.LevelMatcher();
      matcher.Row = row;
      CAD_Dropdown cadDropdown = this.CreateDropdown(levels);
      if (matcher.Row.csd() != null)
      {
        if (!levels.Exists(new Predicate<ViewLevel>(matcher.MatchesLevel)))
        {
          int externalId = this.HashExternalId(matcher.Row.csd().ExternalID);
          cadDropdown.Entries.Add(new CAD_DropdownEntry()
          {
            DisplayValue = matcher.Row.csd().Name + ResourceDecoder.GetString(1125788732) + matcher.Row.csd().Elevation?.ToString(ResourceDecoder.GetString(1125788707), CultureInfo.InvariantCulture) + ResourceDecoder.GetString(1125853627),
            Key = new int?(externalId),
            Id = matcher.Row.csd().ExternalID,
            Details = null
          });
          // The sentinel goes to index 0, so the following line sets the Details of that sentinel.
          cadDropdown.Entries.Insert(0, this.newLevelEntry);
          cadDropdown.Entries[0].Details = matcher.Row.Name;
        }
        // Find returns null when no entry's Id equals the row's ExternalID.
        cadDropdown.SelectedEntry = cadDropdown.Entries.Find(new Predicate<CAD_DropdownEntry>(matcher.MatchesDropdownEntry));
      }
      else
      {
        cadDropdown.Entries.Insert(0, this.newLevelEntry);
        cadDropdown.SelectedEntry = cadDropdown.Entries.Find(new Predicate<CAD_DropdownEntry>(this.IsNewLevelEntry));
        matcher.Row.csc(matcher.Row.Name);
      }
      matcher.Row.csa(cadDropdown);
    }
  }

  /// <summary>
  /// There is one entry per level, keyed by the hashed ExternalID. Its label is the name, a
  /// separator, the elevation formatted with the invariant culture, and a suffix.
  /// </summary>
  private CAD_Dropdown CreateDropdown(List<ViewLevel> levels)
  {
    List<CAD_DropdownEntry> cadDropdownEntryList = new List<CAD_DropdownEntry>();
    foreach (ViewLevel viewLevel in levels)
    {
      int levelHash = this.HashExternalId(viewLevel.ExternalID);
      string displayValue = viewLevel.Name + ResourceDecoder.GetString(1125788732) + viewLevel.Elevation.Value.ToString(ResourceDecoder.GetString(1125788707), CultureInfo.InvariantCulture) + ResourceDecoder.GetString(1125853627);
      cadDropdownEntryList.Add(EntryFactory.csk(new int?(levelHash), displayValue, null, viewLevel.ExternalID));
    }
    CAD_Dropdown cadDropdown = new CAD_Dropdown();
    AssetTypeConverter.jdx(cadDropdown, cadDropdownEntryList);
    // If jdx left nothing selected, the first entry is selected. With no levels, the selection
    // stays null.
    cadDropdown.SelectedEntry = cadDropdown.SelectedEntry ?? cadDropdownEntryList.FirstOrDefault<CAD_DropdownEntry>();
    return cadDropdown;
  }

  /// <summary>
  /// Returns true when no row selects the sentinel. Otherwise only the first such row is checked.
  /// For example, a new elevation of 3.0 against an existing 3.15 differs by 0.15, which is at most
  /// 0.2, so a warning names both and false is returned. An existing 3.25 differs by 0.25 and
  /// passes.
  /// </summary>
  public bool ValidateElevations(List<Level2> rows)
  {
    Level2 newRow = rows.Find(new Predicate<Level2>(this.HasNewLevelSelected));
    if (newRow == null)
      return true;
    foreach (ViewLevel viewLevel in this.GetMappedLevels())
    {
      if (Math.Abs(viewLevel.Elevation.Value - newRow.crv()) <= 0.2)
      {
        this.context.kva().cym(ResourceDecoder.GetString(1125853601) + newRow.crz().SelectedEntry.Details + ResourceDecoder.GetString(1125853535) + viewLevel.Name, Configuration2.ConfigSection.warning, 10000);
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// For each row, the building level whose kil() equals the row Guid receives either a freshly
  /// built ViewLevel (sentinel chosen) or the mapped level whose ExternalID equals the selected
  /// entry's Id. If no mapped level matches, kis is not called. File dispatch then happens once per
  /// row.
  /// </summary>
  public void SaveLevelSelections(List<Level2> rows)
  {
    foreach (Level2 row in rows)
    {
      LevelMappingDialog.RowMatcher rowMatcher = new LevelMappingDialog.RowMatcher();
      rowMatcher.Row = row;
      LevelMappingDialog.EntryMatcher entryMatcher = new LevelMappingDialog.EntryMatcher();
      entryMatcher.TargetEntry = rowMatcher.Row.crz().SelectedEntry;
      BuildingLevel level = this.context.kuw().lwa().Find(new Predicate<BuildingLevel>(rowMatcher.MatchesGuid));
      if (entryMatcher.TargetEntry.Key == this.newLevelEntry.Key)
      {
        ViewLevel viewLevel = new ViewLevel()
        {
          Name = rowMatcher.Row.csb(),
          ExternalID = ExternalIdFactory.iho(level.kil(), this.context.kuw().lwc().ExternalID, null),
          Elevation = new double?(rowMatcher.Row.crv()),
          DefaultDrawingExternalID = null,
          DefaultDrawingName = null,
          UserType = LevelUserTypeEnum.Invalid
        };
        level.kis(viewLevel);
      }
      else
      {
        ViewLevel viewLevel = this.GetMappedLevels().Find(new Predicate<ViewLevel>(entryMatcher.MatchesEntryId));
        if (viewLevel != null)
          level.kis(viewLevel);
      }
      // Only View and Drawing files are considered, and this list is rebuilt on every row.
      List<PluginWeb_File> pluginWebFileList1 = this.context.kuw().lvl.FindAll(LevelMappingDialog.Lookups.FileFilter ?? (LevelMappingDialog.Lookups.FileFilter = new Predicate<PluginWeb_File>(candidate => candidate.FileAssetType == ExportItemKind.View || candidate.FileAssetType == ExportItemKind.Drawing)));
      BoxProperty viewProperty = this.context.kuw().lxf().Find(LevelMappingDialog.Lookups.PreferredViewFilter ?? (LevelMappingDialog.Lookups.PreferredViewFilter = new Predicate<BoxProperty>(LevelMappingDialog.Lookups.Instance.IsPreferredView)));
      List<PluginWeb_File> pluginWebFileList2 = new List<PluginWeb_File>();
      foreach (PluginWeb_File file in pluginWebFileList1)
      {
        string message = string.Empty;
        // A view file whose Guid equals the level's kip() only needs to pass the property check.
        // Every other file must pass the glu() lookup below.
        if (file.FileAssetType == ExportItemKind.View && file.Guid == level.kip())
        {
          if (viewProperty.__n2827ddb008277572a3c35097(this.context, file, level.kil(), ref message))
            pluginWebFileList2.Add(file);
        }
        else
        {
          LevelMappingDialog.FileMatcher fileMatcher = new LevelMappingDialog.FileMatcher();
          DrawingInfo3 pluginWebFileInfo = this.context.kuw().lxp(file.Guid);
          // Files with a null or empty glu() list are never added.
          if (pluginWebFileInfo.glu() != null && pluginWebFileInfo.glu().Count != 0)
          {
            fileMatcher.FileKey = FileKeyBuilder.eor(file);
            // An empty file key skips the lookup. A key that has no match in glu() leaves the file
            // out of the batch.
            if (!(fileMatcher.FileKey == string.Empty) && pluginWebFileInfo.glu().Find(new Predicate<DrawingInfo2>(fileMatcher.MatchesFileKey))?.gjq == level.kil() && viewProperty.__n2827ddb008277572a3c35097(this.context, file, level.kil(), ref message))
              pluginWebFileList2.Add(file);
          }
        }
      }
      // Dispatch runs even when the collected list is empty.
      this.context.kvy(pluginWebFileList2, Dispatch.DispatchTarget.Static);
    }
  }

  public static PluginWeb_CustomButton CreateCustomButton()
  {
    PluginWeb_CustomButton pluginWebCustomButton1 = new PluginWeb_CustomButton();
    pluginWebCustomButton1.CustomSettingsMenu = ResourceDecoder.GetString(1125853539);
    pluginWebCustomButton1.Icon = ResourceDecoder.GetString(1125853456);
    pluginWebCustomButton1.Name = MessageCatalog.dak(ResourceDecoder.GetString(1125789023));
    pluginWebCustomButton1.Placement = ButtonPlacement.Left;
    return pluginWebCustomButton1;
  }

  /// <summary>
  /// Reads LevelsAllowed for the current building ID and building model ID.
  /// </summary>
  public static bool AreLevelsAllowed(PluginContext pluginContext)
  {
    int buildingId = pluginContext.kuw().lwc().BuildingID;
    int buildingModelId = pluginContext.kuw().lwc().BuildingModelID;
    return pluginContext.dfb().hju().gum(buildingId, new int?(buildingModelId)).LevelsAllowed;
  }

  /// <summary>
  /// The product of the two constants wraps under unchecked arithmetic. The result is that fixed
  /// value plus the string's hash code, so equal IDs always give equal keys. A null ID throws.
  /// </summary>
  private int HashExternalId(string externalId) => unchecked(-1407724873 * -1521134295 + externalId.GetHashCode());

  private bool IsNewLevelEntry(CAD_DropdownEntry entry)
  {
    int? key = entry.Key;
    int? nullable = this.newLevelEntry.Key;
    // Two nullable ints are equal when both are null or both hold the same value. The sentinel's
    // Key always has a value, so entries with a null Key never match it.
    return key.GetValueOrDefault() == nullable.GetValueOrDefault() & key.HasValue == nullable.HasValue;
  }

  private bool HasNewLevelSelected(Level2 row)
  {
    int? key = row.crz().SelectedEntry.Key;
    int? nullable = this.newLevelEntry.Key;
    return key.GetValueOrDefault() == nullable.GetValueOrDefault() & key.HasValue == nullable.HasValue;
  }

  /// <summary>
  /// Holds the selected entry so MatchesEntryId can serve as a List.Find predicate.
  /// </summary>
  private sealed class EntryMatcher
  {
    public CAD_DropdownEntry TargetEntry;

    internal bool MatchesEntryId(ViewLevel level) => level.ExternalID == this.TargetEntry.Id;
  }

  private sealed class RowMatcher
  {
    public Level2 Row;

    internal bool MatchesGuid(BuildingLevel level) => level.kil() == this.Row.Guid;
  }

  /// <summary>
  /// Holds the single shared instance plus the cached delegates used by the outer class's LINQ and
  /// Find calls.
  /// </summary>
  [Serializable]
  private sealed class Lookups
  {
    public static readonly LevelMappingDialog.Lookups Instance = new LevelMappingDialog.Lookups();
    public static Func<BuildingLevel, Level2> RowFactory;
    public static Func<ViewLevel, bool> ElevationFilter;
    public static Predicate<PluginWeb_File> FileFilter;
    public static Predicate<BoxProperty> PreferredViewFilter;

    /// <summary>
    /// Copies the level's name and Guid and four values from kin, kip and kir into the row. It
    /// starts the row with no dropdown, which AssignDropdowns sets later.
    /// </summary>
    internal Level2 CreateRow(BuildingLevel level)
    {
      Level2 row = new Level2()
      {
        Name = level.Name,
        Guid = level.kil()
      };
      row.crw(level.kin());
      row.cry(level.kip());
      row.csa(null);
      row.cse(level.kir());
      return row;
    }

    internal bool HasElevation(ViewLevel level) => level.Elevation.HasValue;

    internal bool IsPreferredView(BoxProperty property) => property.__nef8034236026a1587bc4ea9e() == -995;
  }

  /// <summary>
  /// Binds a row so that both of its predicates compare against csd().ExternalID of that row.
  /// </summary>
  private sealed class LevelMatcher
  {
    public Level2 Row;

    internal bool MatchesLevel(ViewLevel level) => level.ExternalID == this.Row.csd().ExternalID;

    internal bool MatchesDropdownEntry(CAD_DropdownEntry entry) => entry.Id == this.Row.csd().ExternalID;
  }

  /// <summary>
  /// FileKey is set from FileKeyBuilder.eor before MatchesFileKey is used.
  /// </summary>
  private sealed class FileMatcher
  {
    public string FileKey;

    internal bool MatchesFileKey(DrawingInfo2 info) => info.Guid == this.FileKey;
  }
}
