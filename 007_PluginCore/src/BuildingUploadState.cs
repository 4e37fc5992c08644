/*
 * Holds the upload state for one building: its model, export settings, a sheet-name map, the main
 * upload model, columns, sheets, views, export keys and the file list built from them. Call
 * InitializeFromBuilding before LoadFromSource, because LoadFromSource reads the export settings
 * and main upload model that InitializeFromBuilding stores. LoadFromSource pulls views, sheets and
 * extras from a catalog and builds export keys from the views. A SheetCollector turns these into
 * UploadFiles, and the two unlinked flags are then recomputed. LoadColumns merges provider columns
 * with per-building custom columns. ApplyColumnVisibility then uses UploadFiles and the upload
 * layout, so both must already be set.
 */
#pragma warning disable

#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Upload.RPC.Models;
#endregion

internal sealed class BuildingUploadState
{
	public bool HasUnlinkedSheets;

	public bool HasUnlinkedViews;

	public bool IsReadOnly;

	public DrawingSheet ActiveSheet;

	private List<BuildingLevel> levels;

	private BuildingModel buildingModel;

	private List<PluginWeb_File> sourceFiles;

	private string sourceName;

	private bool isPrepared;

	private PluginWeb_UploadLayout uploadLayout;

	private List<PluginWeb_Folder> folders;

	private CAD_BoxUploadData boxUploadData;

	private DrawingExportSettings exportSettings;

	private Dictionary<string, string> sheetNames;

	private MainUploadModel mainUpload;

	private List<BoxProperty> columns;

	/// <summary>
	/// LoadFromSource replaces this list wholesale, and the FindFile methods search it rather than
	/// the list given to LoadFiles.
	/// </summary>
	public List<PluginWeb_File> UploadFiles = new List<PluginWeb_File>();

	/// <summary>
	/// These lists start empty, so their getters return non-null lists even before LoadFromSource
	/// replaces them.
	/// </summary>
	private List<DrawingSheet> sheets = new List<DrawingSheet>();

	private List<DrawingInfo3> views = new List<DrawingInfo3>();

	private List<KeyValueStringString> exportKeys = new List<KeyValueStringString>();

	private List<ExportRequestData> extras = new List<ExportRequestData>();

	public BuildingUploadState(BuildingModel building, bool? isReadOnly)
	{
		SetBuildingModel(building);
		// A null isReadOnly leaves IsReadOnly at its default of false.
		if (isReadOnly.HasValue)
		{
			IsReadOnly = isReadOnly.Value;
		}
	}

	public List<BuildingLevel> GetLevels()
	{
		return levels;
	}

	private void SetLevels(List<BuildingLevel> value)
	{
		levels = value;
	}

	public BuildingModel GetBuildingModel()
	{
		return buildingModel;
	}

	private void SetBuildingModel(BuildingModel value)
	{
		buildingModel = value;
	}

	public void UpdateBuildingModel(BuildingModel value)
	{
		SetBuildingModel(value);
	}

	/// <summary>
	/// Returns the list stored by LoadFiles, which is separate from the public UploadFiles field.
	/// </summary>
	public List<PluginWeb_File> GetUploadFiles()
	{
		return sourceFiles;
	}

	private void SetSourceFiles(List<PluginWeb_File> value)
	{
		sourceFiles = value;
	}

	public string GetSourceName()
	{
		return sourceName;
	}

	private void SetSourceName(string value)
	{
		sourceName = value;
	}

	public bool GetIsPrepared()
	{
		return isPrepared;
	}

	private void SetIsPrepared(bool value)
	{
		isPrepared = value;
	}

	public PluginWeb_File FindFileByGuid(string guid)
	{
		return UploadFiles.Find(f => f.Guid == guid);
	}

	public PluginWeb_File FindFile(Predicate<PluginWeb_File> match)
	{
		return UploadFiles.Find(match);
	}

	public List<PluginWeb_File> FindFiles(Predicate<PluginWeb_File> match)
	{
		return UploadFiles.FindAll(match);
	}

	public void LoadFiles(List<PluginWeb_File> files, string name)
	{
		SetSourceFiles(files);
		SetSourceName(name);
		// Nothing in this class resets isPrepared, so once LoadFiles has run it stays true.
		SetIsPrepared(true);
	}

	internal PluginWeb_UploadLayout GetUploadLayout()
	{
		return uploadLayout;
	}

	private void SetUploadLayout(PluginWeb_UploadLayout value)
	{
		uploadLayout = value;
	}

	internal void ApplyUploadLayout(PluginWeb_UploadLayout value)
	{
		SetUploadLayout(value);
	}

	public void SelectDiscipline(PluginWeb_DisciplineSelection selection)
	{
		// mainUpload is assigned only in InitializeFromBuilding, so these discipline calls require
		// that method to have run first.
		GetMainUpload().kjq(selection);
	}

	public void SelectDisciplineName(string name)
	{
		GetMainUpload().kjw(name);
	}

	public List<PluginWeb_Folder> GetFolders()
	{
		return folders;
	}

	public void SetFolders(List<PluginWeb_Folder> value)
	{
		folders = value;
	}

	public CAD_BoxUploadData GetBoxUploadData()
	{
		return boxUploadData;
	}

	public void SetBoxUploadData(CAD_BoxUploadData value)
	{
		boxUploadData = value;
	}

	public DrawingExportSettings GetExportSettings()
	{
		return exportSettings;
	}

	private void SetExportSettings(DrawingExportSettings value)
	{
		exportSettings = value;
	}

	public Dictionary<string, string> GetSheetNames()
	{
		return sheetNames;
	}

	private void SetSheetNames(Dictionary<string, string> value)
	{
		sheetNames = value;
	}

	public MainUploadModel GetMainUpload()
	{
		return mainUpload;
	}

	private void SetMainUpload(MainUploadModel value)
	{
		mainUpload = value;
	}

	/// <summary>
	/// Any exception thrown while filling the model from the fragment is logged and swallowed, and
	/// the model is still returned, possibly only partly filled. The fragment is null when there
	/// are no export settings.
	/// </summary>
	public MainUploadModel CreateMainUpload(ViewFragment fragment)
	{
		MainUploadModel model = CreateMainUploadModel();
		try
		{
			model.__ne5f80b6ee9972926262d2004(fragment);
		}
		catch (Exception ex)
		{
			Logger.cgm().cgq(ResourceDecoder.GetString(1125853851) + ex.Message, ex, false, true);
		}
		return model;
	}

	protected MainUploadModel CreateMainUploadModel()
	{
		return new MainUploadModel();
	}

	public List<BoxProperty> GetColumns()
	{
		return columns;
	}

	private void SetColumns(List<BoxProperty> value)
	{
		columns = value;
	}

	public List<BoxProperty> FindColumns(Predicate<BoxProperty> match)
	{
		// columns stays null until LoadColumns runs, so both lookups depend on it.
		return GetColumns().FindAll(match);
	}

	public BoxProperty FindColumn(Predicate<BoxProperty> match)
	{
		return GetColumns().Find(match);
	}

	/// <summary>
	/// Base columns come first, followed by one adapter per entry in data.Columns, in that order. A
	/// null data gives only the base columns and also clears the stored box upload data.
	/// </summary>
	public List<BoxProperty> LoadColumns(ColumnProvider provider, CAD_BoxUploadData data)
	{
		List<BoxProperty> baseColumns = provider.kkg();
		List<BoxProperty> customColumns = new List<BoxProperty>();
		if (data != null)
		{
			foreach (PririLorColumn column in data.Columns)
			{
				// Single throws unless exactly one property has the column's
				// PropertyDefinitionMasterID, so each custom column needs exactly one matching
				// property.
				BoxPropertyAdapter adapter = new BoxPropertyAdapter(data.Properties.Single(p => p.PropertyDefinitionMasterID == column.PropertyDefinitionMasterID), 99, column.ColumnWidth);
				customColumns.Add(adapter);
			}
		}
		SetBoxUploadData(data);
		SetColumns(baseColumns.Concat(customColumns).ToList());
		return GetColumns();
	}

	public List<DrawingSheet> GetSheets()
	{
		return sheets;
	}

	private void SetSheets(List<DrawingSheet> value)
	{
		sheets = value;
	}

	public DrawingSheet FindSheetByGuid(string guid)
	{
		return GetSheets().Find(s => s.Guid == guid);
	}

	public List<DrawingInfo3> GetViews()
	{
		return views;
	}

	private void SetViews(List<DrawingInfo3> value)
	{
		views = value;
	}

	public DrawingInfo3 FindViewByGuid(string viewGuid)
	{
		return GetViews().Find(v => v.Guid == viewGuid);
	}

	public List<KeyValueStringString> GetExportKeys()
	{
		return exportKeys;
	}

	private void SetExportKeys(List<KeyValueStringString> value)
	{
		exportKeys = value;
	}

	public List<ExportRequestData> GetExtras()
	{
		return extras;
	}

	private void SetExtras(List<ExportRequestData> value)
	{
		extras = value;
	}

	public void InitializeFromBuilding(FmSession session, BuildingService service, BuildingModel building)
	{
		SetExportSettings(service.guh(building.BuildingID, building.BuildingModelID));
		// With no export settings the sheet-name map is empty, and the null-conditional chain
		// below yields a null fragment.
		SetSheetNames(GetExportSettings() == null ? new Dictionary<string, string>() : BuildSheetNameMap(GetExportSettings()));
		ViewFragment fragment = GetExportSettings()?.BuildingModel?.MainUpload;
		MainUploadModel model = CreateMainUpload(fragment);
		SetMainUpload(model);
	}

	public void LoadFromSource(FmSession session, BuildingService service, DisciplineCatalog catalog, BuildingModel building)
	{
		SetViews(catalog.gjy());
		// Each catalog fetch is logged with the number of items it returned.
		Logger.cgm().cgq(string.Format(ResourceDecoder.GetString(1125853857), GetViews().Count), null, false, true);
		SetSheets(catalog.gjz());
		Logger.cgm().cgq(string.Format(ResourceDecoder.GetString(1125853785), GetSheets().Count), null, false, true);
		SetExtras(catalog.gjv());
		Logger.cgm().cgq(string.Format(ResourceDecoder.GetString(1125853811), GetExtras().Count), null, false, true);
		// Export keys are built from the views only, and they must exist before the collector
		// receives them.
		SetExportKeys(BuildExportKeys(GetViews(), GetExportSettings(), building.ExternalID));
		SheetCollector collector = new SheetCollector(session, service, building, GetExportSettings(), GetMainUpload());
		UploadFiles = collector.gmd(GetViews(), GetSheets(), GetExportKeys());
		UpdateViewFlags(GetViews());
		UpdateSheetFlags(GetSheets());
	}

	private void UpdateViewFlags(List<DrawingInfo3> items)
	{
		// A view counts as unlinked only when glu returns a non-null, non-empty sequence.
		HasUnlinkedViews = items.Exists(v => v.glu() != null && v.glu().Any());
	}

	/// <summary>
	/// This is combined with the HasUnlinkedViews value set by UpdateViewFlags, so both checks
	/// decide the final value.
	/// </summary>
	private void UpdateSheetFlags(List<DrawingSheet> items)
	{
		HasUnlinkedViews |= items.Exists(s => s.cej().Any());
		// Any is called directly here, so cej and cen must return non-null sequences, or Any
		// throws ArgumentNullException.
		HasUnlinkedSheets = items.Exists(s => s.cen().Any());
	}

	public void LoadLevels(DisciplineCatalog catalog)
	{
		List<BuildingLevel> catalogLevels = catalog.gke();
		StoreLevels(catalogLevels);
	}

	private void StoreLevels(List<BuildingLevel> value)
	{
		SetLevels(value);
	}

	public void ApplyColumnVisibility(PluginContext context, List<BoxProperty> items, BuildingService service)
	{
		// Each column is first given UploadFiles through kib and Prepare. It is then matched to a
		// layout custom column by master ID, and that entry's IsVisible is set from IsApplicable.
		// Columns with no layout entry are prepared but leave the layout unchanged.
		// GetUploadLayout must be non-null.
		items.ForEach(column =>
		{
			column.kib(UploadFiles);
			column.Prepare(context, UploadFiles);
			PluginWeb_CustomColumn customColumn = GetUploadLayout().CustomColumns.Find(c => c.PropertyDefinitionMasterId == column.GetPropertyDefinitionMasterId());
			if (customColumn != null)
			{
				customColumn.IsVisible = column.IsApplicable(context);
			}
		});
	}

	public static Dictionary<string, string> BuildSheetNameMap(DrawingExportSettings settings)
	{
		Dictionary<string, string> map = new Dictionary<string, string>();
		// Sheets are added before views. Dictionary.Add throws on a repeated DrawingExternalID,
		// including one that a sheet and a view share.
		foreach (ViewFragment fragment in settings.Sheets.Concat(settings.Views))
		{
			map.Add(fragment.DrawingExternalID, fragment.SheetName);
		}
		return map;
	}

	public static List<KeyValueStringString> BuildExportKeys(List<DrawingInfo3> items, DrawingExportSettings settings, string externalId)
	{
		List<KeyValueStringString> keys = new List<KeyValueStringString>();
		foreach (DrawingInfo3 view in items)
		{
			// Keys come from each view's Guid combined with the building's external ID. A key
			// already present is skipped, so the first view's name wins. For example, two views
			// yielding the same key produce one entry.
			string key = ExternalIdFactory.iho(view.Guid, externalId, null);
			if (keys.Exists(k => k.Key == key))
			{
				continue;
			}
			keys.Add(new KeyValueStringString { Key = key, Value = view.Name });
		}
		return keys;
	}
}
