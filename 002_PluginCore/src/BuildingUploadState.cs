/*
 * Holds the state of one building's upload session: export settings fetched from the service
 * client, a layout controller loaded from the main upload fragment, the host's sheets, views and
 * custom columns, and the file list built from them. InitializeFromRequest has to run before
 * PopulateSession, because PopulateSession reads the export settings and layout controller that it
 * stores. PopulateSession then replaces UploadedFiles and recomputes both conflict flags.
 * ApplyColumnVisibility works over UploadedFiles and the upload layout, so PopulateSession and
 * SetUploadLayout must have run first. Most setters are private, so the stored lists change only
 * through these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PluginCore.Shared.Models;
using PluginCore.Upload.RPC.Models;
using PluginCore.RPC;

/// <summary>
/// The Class BuildingUploadState.
/// </summary>
internal sealed class BuildingUploadState
{
    /// <summary>
    /// Set only by UpdateViewConflicts: true when at least one view reports any settings.
    /// </summary>
    public bool HasLayoutConflict;

    /// <summary>
    /// True when any sheet or any view has items; the sheet result is computed first and the view
    /// result is OR-ed into it.
    /// </summary>
    public bool HasSheetConflict;

    /// <summary>
    /// Changed only by the constructor, and only when a value is passed; otherwise it keeps the
    /// default false.
    /// </summary>
    public bool IsDraft;

    public ReportSection MainView;

    private List<PluginInfo> exportBlocks;

    /// <summary>
    /// The building model
    /// </summary>
    private BuildingModel buildingModel;

    private List<PluginWeb_File> pluginFiles;

    private string uploadToken;

    private bool isLoaded;

    private PluginWeb_UploadLayout uploadLayout;
    private List<PluginWeb_Folder> folders;
    private CAD_BoxUploadData boxUploadData;
    private DrawingExportSettings exportSettings;

    /// <summary>
    /// Maps each sheet and view fragment's DrawingExternalID to its SheetName; filled by
    /// InitializeFromRequest.
    /// </summary>
    private Dictionary<string, string> externalIds;

    private SelectionExport layoutController;

    private List<FileUploadPolicy> columns;

    /// <summary>
    /// Starts empty, so the Find methods return null or an empty list until PopulateSession
    /// replaces it with the exporter's result.
    /// </summary>
    public List<PluginWeb_File> UploadedFiles = new List<PluginWeb_File>();

    /// <summary>
    /// Starts empty so the getters return non-null lists before PopulateSession replaces them with
    /// the host's lists.
    /// </summary>
    private List<ReportSection> views = new List<ReportSection>();
    private List<WebPluginData> sheets = new List<WebPluginData>();
    private List<KeyValueStringString> keyValues = new List<KeyValueStringString>();
    private List<WebDataItem> customColumns = new List<WebDataItem>();

    /// <summary>
    /// Initializes a new instance of the <see cref="BuildingUploadState"/> class.
    /// </summary>
    /// <param name="model">The model.</param>
    public BuildingUploadState(BuildingModel model, bool? isDraft)
    {
        SetBuildingModel(model);

        // A null isDraft leaves IsDraft at false.
        if (isDraft.HasValue)
        {
            this.IsDraft = isDraft.Value;
        }
    }

    public List<PluginInfo> GetExportBlocks() { return this.exportBlocks; }

    private void SetExportBlocks(List<PluginInfo> value) { this.exportBlocks = value; }

    /// <summary>
    /// Gets the building model
    /// </summary>
    /// <returns>Returns the BuildingModel</returns>
    public BuildingModel GetBuildingModel()
    {
        return buildingModel;
    }

    /// <summary>
    /// Sets the building model
    /// </summary>
    /// <param name="value">The value.</param>
    private void SetBuildingModel(BuildingModel value)
    {
        buildingModel = value;
    }

    /// <summary>
    /// Swaps only the model; the export settings, controller and files derived from the earlier
    /// model are left as they were.
    /// </summary>
    public void ReplaceBuildingModel(BuildingModel value)
    {
        this.SetBuildingModel(value);
    }

    public List<PluginWeb_File> GetPluginFiles()
    {
        return pluginFiles;
    }

    private void SetPluginFiles(List<PluginWeb_File> value)
    {
        pluginFiles = value;
    }

    public string GetUploadToken()
    {
        return uploadToken;
    }

    private void SetUploadToken(string value)
    {
        uploadToken = value;
    }

    public bool GetIsLoaded()
    {
        return isLoaded;
    }

    private void SetIsLoaded(bool value)
    {
        isLoaded = value;
    }

    /// <summary>
    /// Searches UploadedFiles, not the list stored by AssignFiles, and returns null when no file's
    /// Guid matches.
    /// </summary>
    public PluginWeb_File FindFileByGuid(string guid)
    {
        return UploadedFiles.Find(file => file.Guid == guid);
    }

    public PluginWeb_File FindFile(Predicate<PluginWeb_File> predicate)
    {
        return UploadedFiles.Find(predicate);
    }

    public List<PluginWeb_File> FindFiles(Predicate<PluginWeb_File> predicate)
    {
        return UploadedFiles.FindAll(predicate);
    }

    /// <summary>
    /// GetIsLoaded turns true only through this method, which stores the file list and token at the
    /// same time.
    /// </summary>
    public void AssignFiles(List<PluginWeb_File> files, string token)
    {
        this.SetPluginFiles(files);
        this.SetUploadToken(token);
        this.SetIsLoaded(true);
    }

    internal PluginWeb_UploadLayout GetUploadLayout()
    {
        return this.uploadLayout;
    }

    private void StoreUploadLayout(PluginWeb_UploadLayout value)
    {
        this.uploadLayout = value;
    }

    internal void SetUploadLayout(PluginWeb_UploadLayout value)
    {
        this.StoreUploadLayout(value);
    }

    /// <summary>
    /// Needs the layout controller that InitializeFromRequest stores; until then
    /// GetLayoutController returns null.
    /// </summary>
    public void ApplyDisciplineSelection(PluginWeb_DisciplineSelection disciplineSelection)
    {
        this.GetLayoutController().SetSelection(disciplineSelection);
    }

    public void ApplyDisciplineCode(string disciplineCode)
    {
        this.GetLayoutController().SetOptionalValue(disciplineCode);
    }

    public List<PluginWeb_Folder> GetFolders() { return this.folders; }
    public void SetFolders(List<PluginWeb_Folder> value) { this.folders = value; }

    public CAD_BoxUploadData GetBoxUploadData() { return this.boxUploadData; }

    public void SetBoxUploadData(CAD_BoxUploadData value)
    {
        this.boxUploadData = value;
    }

    public DrawingExportSettings GetExportSettings() { return this.exportSettings; }

    /// <summary>
    /// Sets the export drawings options.
    /// </summary>
    /// <param name="value">The value.</param>
    private void SetExportSettings(DrawingExportSettings value)
    {
        exportSettings = value;
    }

    public Dictionary<string, string> GetExternalIds() { return this.externalIds; }

    private void SetExternalIds(Dictionary<string, string> value)
    {
        this.externalIds = value;
    }

    public SelectionExport GetLayoutController()
    {
        return this.layoutController;
    }

    private void SetLayoutController(SelectionExport value)
    {
        this.layoutController = value;
    }

    /// <summary>
    /// Any exception from LoadFromFragment is logged and swallowed, so a controller is always
    /// returned even when the fragment could not be loaded.
    /// </summary>
    public SelectionExport BuildLayoutController(ViewFragment fragment)
    {
        var controller = CreateLayoutController();

        try
        {
            controller.LoadFromFragment(fragment);
        }
        catch (Exception ex)
        {
            ErrorLogger.GetInstance().Log(StringResolver.Decode(344145792) + ex.Message, ex, false, true);
        }

        return controller;
    }

    protected SelectionExport CreateLayoutController()
    {
        return new SelectionExport();
    }

    public List<FileUploadPolicy> GetColumns() { return this.columns; }

    private void SetColumns(List<FileUploadPolicy> value) { this.columns = value; }

    public List<FileUploadPolicy> FindColumns(Predicate<FileUploadPolicy> predicate)
    {
        // GetColumns is null until BuildColumns has run.
        return GetColumns().FindAll(predicate);
    }

    public FileUploadPolicy FindColumn(Predicate<FileUploadPolicy> predicate)
    {
        return GetColumns().Find(predicate);
    }

    /// <summary>
    /// The result is the holder's items followed by one BoxPropertyEditor per box column, in the
    /// box's column order; with null boxData it is just the holder's items, and the stored box data
    /// becomes null.
    /// </summary>
    public List<FileUploadPolicy> BuildColumns(ResultListHolder holder, CAD_BoxUploadData boxData)
    {
        var existingColumns = holder.GetItems();
        var boxColumns = new List<FileUploadPolicy>();

        if (boxData != null)
        {
            foreach (PririLorColumn column in boxData.Columns)
            {
                // Single throws when a column's PropertyDefinitionMasterID matches no property
                // definition or matches more than one, which aborts the build before any state is
                // stored.
                var newColumn = new BoxPropertyEditor(
                    boxData.Properties.Single(
                        propDef => propDef.PropertyDefinitionMasterID == column.PropertyDefinitionMasterID),
                    99,
                    column.ColumnWidth);

                boxColumns.Add(newColumn);
            }
        }

        // The box data and the combined columns are stored only after every box column has been
        // built, so a failure leaves the previous values in place.
        this.SetBoxUploadData(boxData);
        this.SetColumns(existingColumns.Concat(boxColumns).ToList());
        return this.GetColumns();
    }

    public List<ReportSection> GetViews() { return this.views; }

    private void SetViews(List<ReportSection> value) { this.views = value; }

    public ReportSection FindViewByGuid(string guid)
    {
        return GetViews().Find(view => view.Guid == guid);
    }

    public List<WebPluginData> GetSheets() { return this.sheets; }

    private void SetSheets(List<WebPluginData> value) { this.sheets = value; }

    public WebPluginData FindSheetByGuid(string guid)
    {
        return GetSheets().Find(sheet => sheet.Guid == guid);
    }

    public List<KeyValueStringString> GetKeyValues() { return this.keyValues; }

    private void SetKeyValues(List<KeyValueStringString> value) { this.keyValues = value; }

    public List<WebDataItem> GetCustomColumns() { return this.customColumns; }

    private void SetCustomColumns(List<WebDataItem> value) { this.customColumns = value; }

    public void InitializeFromRequest(TypeNameBinder binder, CadServiceClient client, BuildingModel model)
    {
        // Without settings from the server the session takes empty ones, with no sheets or views.
        this.SetExportSettings(client.GetDrawingExportSettings(model.BuildingID, model.BuildingModelID) ?? new DrawingExportSettings { Sheets = new List<ViewFragment>(), Views = new List<ViewFragment>() });
        // BuildExternalIdMap throws if a sheet and a view, or two fragments, share a
        // DrawingExternalID.
        this.SetExternalIds(BuildExternalIdMap(this.GetExportSettings()));

        // A missing model or main upload passes a null fragment to the controller builder.
        var mainUpload = this.GetExportSettings()?.BuildingModel?.MainUpload;
        var controller = this.BuildLayoutController(mainUpload);
        this.SetLayoutController(controller);
    }

    public void PopulateSession(TypeNameBinder binder, CadServiceClient client, HostAdapter host, BuildingModel model)
    {
        this.SetSheets(host.GetSheets());
        ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344145838), this.GetSheets().Count), null, false, true);

        this.SetViews(host.GetViews());
        ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344145862), this.GetViews().Count), null, false, true);

        this.SetCustomColumns(host.GetCustomColumns());
        ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344145912), this.GetCustomColumns().Count), null, false, true);

        // The keys depend on the sheets loaded above and on the export settings from
        // InitializeFromRequest, so this step has to come after both.
        this.SetKeyValues(BuildKeyValueList(this.GetSheets(), this.GetExportSettings(), model.ExternalID));

        // The exporter uses the export settings and layout controller set by
        // InitializeFromRequest.
        var exporter = new UploadFileListBuilder(binder, client, model, this.GetExportSettings(), this.GetLayoutController());
        this.UploadedFiles = exporter.ExportDrawings(this.GetSheets(), this.GetViews(), this.GetKeyValues());

        // View conflicts run second and are combined into HasSheetConflict, so the final flag
        // reflects sheets and views.
        this.UpdateSheetConflicts(this.GetSheets());
        this.UpdateViewConflicts(this.GetViews());
    }

    private void UpdateSheetConflicts(List<WebPluginData> sheetList)
    {
        // A sheet whose items are null counts as having no conflict.
        this.HasSheetConflict = sheetList.Exists(
            sheet => sheet.GetItems() != null && sheet.GetItems().Any());
    }

    private void UpdateViewConflicts(List<ReportSection> viewList)
    {
        this.HasSheetConflict |= viewList.Exists(view => view.GetItems().Any());
        // Only views decide the layout conflict; for example, two views with zero and two settings
        // give true.
        this.HasLayoutConflict = viewList.Exists(view => view.GetSettings().Any());
    }

    public void LoadExportBlocks(HostAdapter host)
    {
        var blocks = host.GetEntries();
        this.StoreExportBlocks(blocks);
    }

    private void StoreExportBlocks(List<PluginInfo> blocks)
    {
        this.SetExportBlocks(blocks);
    }

    /// <summary>
    /// For each column, files are processed and applied first. Then the matching custom column in
    /// the upload layout, matched by property definition id, gets its visibility from CanApply.
    /// Columns with no matching layout entry only touch the files.
    /// </summary>
    public void ApplyColumnVisibility(UploadControllerBase controller, List<FileUploadPolicy> columnList, CadServiceClient client)
    {
        columnList.ForEach(column =>
        {
            column.ProcessFiles(this.UploadedFiles);
            column.ApplyToFiles(controller, this.UploadedFiles);

            var customColumn = this.GetUploadLayout().CustomColumns.Find(
                custom => custom.PropertyDefinitionMasterId == column.GetPropertyDefinitionId());

            if (customColumn != null)
            {
                customColumn.IsVisible = column.CanApply(controller);
            }
        });
    }

    public static Dictionary<string, string> BuildExternalIdMap(DrawingExportSettings settings)
    {
        var map = new Dictionary<string, string>();

        // Sheets are added before views; Dictionary.Add throws on the first repeated external id.
        foreach (ViewFragment fragment in settings.Sheets.Concat(settings.Views))
        {
            map.Add(fragment.DrawingExternalID, fragment.SheetName);
        }

        return map;
    }

    public static List<KeyValueStringString> BuildKeyValueList(List<WebPluginData> sheetList, DrawingExportSettings settings, string externalId)
    {
        var result = new List<KeyValueStringString>();

        foreach (WebPluginData sheet in sheetList)
        {
            // Sheets whose keys come out equal keep only the first sheet's name; for example, with
            // sheets A then B hashing to one key, the list holds A's name alone.
            var key = SaltedHasher.HashIfMarked(sheet.Guid, externalId, null);

            if (result.Exists(pair => pair.Key == key))
            {
                continue;
            }

            result.Add(new KeyValueStringString { Key = key, Value = sheet.Name });
        }

        return result;
    }
}
