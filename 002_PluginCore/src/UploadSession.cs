/*
 * Holds the state of one upload session: values copied from the app session, the building upload
 * state and the host, plus model, drawing and level data built from them. Apply is the entry point
 * and fills everything in a fixed order: tokens and project handles first, then site restrictions,
 * then the model context, the drawing batch and the level list, and finally the OnBeforeApply
 * hook. The remaining members are plain getters and setters over private fields, plus lookups such
 * as FindFileByGuid and GetExternalIdBytes. These lookups read UploadModel and DrawingPackage, so
 * they depend on Apply having run.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

/// <summary>
/// Summary description for UploadSession
/// </summary>
internal class UploadSession
{
    /// <summary>
    /// Private fields are reached only through the Get/Set pairs below; Apply writes most of them.
    /// </summary>
    private bool isActive;
    private string sessionToken;
    private FormatProfile uploadHandle;
    private ProjectViewSite workspace;
    private SiteRestrictions siteRestrictions;
    private bool hasSurroundings;
    private bool hasModel;
    private SelectionExport requestContext;
    private string selectedExternalId;
    private string lastName;
    private string ifcConfiguration;
    private string sourcePath;
    private int? activeLevelId;
    private int? selectedLevelId;
    private bool isSynced;
    /// <summary>
    /// Starts as a non-null empty instance, so GetSettingsStore returns an object even before any
    /// setter call.
    /// </summary>
    private JoinedText settingsStore = new JoinedText();

    public bool isFullUpload;
    /// <summary>
    /// Apply never touches this list, so it keeps whatever callers put in it.
    /// </summary>
    public List<DrawingInfo> Drawings = new List<DrawingInfo>();
    /// <summary>
    /// Apply replaces this list through InitializeLevels, so any references held from before Apply
    /// no longer see the new levels.
    /// </summary>
    public List<LevelInfo> Levels = new List<LevelInfo>();

    public bool GetIsActive()
    {
        return isActive;
    }

    public void SetIsActive(bool value)
    {
        isActive = value;
    }

    public string GetSessionToken()
    {
        return sessionToken;
    }

    public void SetSessionToken(string value)
    {
        sessionToken = value;
    }

    public FormatProfile GetUploadHandle()
    {
        return uploadHandle;
    }

    public void SetUploadHandle(FormatProfile value)
    {
        uploadHandle = value;
    }

    public ProjectViewSite GetWorkspace()
    {
        return workspace;
    }
    public void SetWorkspace(ProjectViewSite value)
    {
        workspace = value;
    }

    public PririLorSettings PririLorSettings {get;set;}
    public SiteRestrictions GetSiteRestrictions()
    {
        return siteRestrictions;
    }

    public void SetSiteRestrictions(SiteRestrictions value)
    {
        siteRestrictions = value;
    }

    public bool GetHasSurroundings()
    {
        return hasSurroundings;
    }

    public void SetHasSurroundings(bool value)
    {
        hasSurroundings = value;
    }

    public ExportContext UploadModel { get; set; }

    public bool GetHasModel()
    {
        return hasModel;
    }

    public void SetHasModel(bool value)
    {
        hasModel = value;
    }

    public UploadBatch DrawingPackage { get; set; }

    public SelectionExport GetRequestContext()
    {
        return requestContext;
    }

    public void SetRequestContext(SelectionExport value)
    {
        requestContext = value;
    }

    public string GetSelectedExternalId()
    {
        return selectedExternalId;
    }
    public void SetSelectedExternalId(string value)
    {
        selectedExternalId = value;
    }

    public string GetLastName()
    {
        return lastName;
    }

    public void SetLastName(string value)
    {
        lastName = value;
    }

    public List<PririLorFile> PririLorFiles { get; set; }

    public string GetIfcConfiguration()
    {
        return ifcConfiguration;
    }

    public void SetIfcConfiguration(string value)
    {
        ifcConfiguration = value;
    }

    public string GetSourcePath()
    {
        return sourcePath;
    }

    public void SetSourcePath(string value)
    {
        sourcePath = value;
    }

    public int? GetActiveLevelId()
    {
        return activeLevelId;
    }

    public void SetActiveLevelId(int? value)
    {
        activeLevelId = value;
    }

    public int? GetSelectedLevelId()
    {
        return selectedLevelId;
    }
    public void SetSelectedLevelId(int? value)
    {
        selectedLevelId = value;
    }

    public bool GetIsSynced()
    {
        return isSynced;
    }

    public void SetIsSynced(bool value)
    {
        isSynced = value;
    }

    /// <summary>
    /// Returns a new empty dictionary on each call, with nothing shared between callers.
    /// </summary>
    public Dictionary<int,string> CreateLookup()
    {
        return new Dictionary<int, string>();
    }

    public JoinedText GetSettingsStore()
    {
        return settingsStore;
    }

    public void SetSettingsStore(JoinedText value)
    {
        settingsStore = value;
    }

    /// <summary>
    /// Reads UploadModel.Building, so it needs Apply (InitializeModel) to have set UploadModel
    /// first.
    /// </summary>
    public byte[] GetExternalIdBytes()
    {
        var textBytes = System.Text.Encoding.UTF8.GetBytes(UploadModel.Building.ExternalID);

        return textBytes;
    }

    //Provide either the guid or the external id
    public PluginWeb_File FindFileByGuid(string file)
    {

        // DrawingPackage files come before model files in the search, so a drawing wins when both
        // match. Each file matches on either its Guid or its ExternalID. The result is null when
        // nothing matches.
        return DrawingPackage.Files.Concat(UploadModel.Files)
                .FirstOrDefault(a => a.Guid == file || a.ExternalID == file);
    }

    /// <summary>
    /// Virtual so a subclass can return its own SelectionExport; the base version returns a fresh
    /// default instance.
    /// </summary>
    public virtual SelectionExport CreateState()
    {
       return new SelectionExport();
    }

    /// <summary>
    /// Custom hook to extend initialisation
    /// </summary>
    /// <param name="session"> </param>
    protected virtual void OnBeforeApply(BuildingUploadState session)
    {
    }

    /// <summary>
    /// The order matters: SetSiteRestrictions must run before InitializeModel, which reads
    /// GetSiteRestrictions for the dirty flag. OnBeforeApply is called last, so an override sees
    /// the model, drawings and levels already filled in.
    /// </summary>
    public void Apply(BuildingUploadState session, AppSession appSession, HostAdapter host, SiteRestrictions restrictions, PririLorSettings pririlorSettings)
    {
        SetSessionToken(appSession.GetAuthToken().GetAccessToken());
        SetUploadHandle(appSession.GetProject());
        SetWorkspace(appSession.GetCurrentSite());

        PririLorSettings = pririlorSettings;
        SetSiteRestrictions(restrictions);

        SetSourcePath(session.GetUploadToken());
        SetRequestContext(session.GetLayoutController());

        InitializeModel(session, host);
        InitializeDrawings(session);
        InitializeLevels(session);

        OnBeforeApply(session);
    }

    private void InitializeModel(BuildingUploadState session, HostAdapter host)
    {
        var state = new ExportContext();
        // Only files where IsModel() is true go into the model context; drawing files go to
        // DrawingPackage in InitializeDrawings.
        state.Files = session.GetPluginFiles().Where(f => f.IsModel()).ToList();
        state.Building = session.GetBuildingModel();
        state.SetHasErrors(session.HasLayoutConflict);
        // A null SiteRestrictions counts as no surroundings, so the dirty flag is false.
        state.SetIsDirty(GetSiteRestrictions()?.Surroundings ?? false);
        UploadModel = state;

        Vector3D origin;
        double threshold;
        // The host fills origin and threshold through out parameters in the same call, and they
        // are stored as Origin and Scale.
        UploadModel.SetXmlElements(host.GetSectionElements(out origin, out threshold));
        UploadModel.Origin = origin;
        UploadModel.Scale = threshold;
        UploadModel.Offset = host.GetSettings();
        isFullUpload = session.IsDraft;

        // Set true when any file in the model context's list has AssetType.Model.
        SetHasSurroundings(UploadModel.Files.Exists(f => f.FileAssetType == AssetType.Model));

        // Single throws unless exactly one uploaded file has AssetType.Model, so a session with
        // none or several such files fails here.
        var modelFile = session.UploadedFiles.Single(f => f.FileAssetType == AssetType.Model);
        // Example: the name "  Tower.rvt" gives "  Tower" with the extension removed, then "Tower"
        // after trimming, and FormatProjectName appends its suffix to that.
        UploadModel.FileName = FormatProjectName(Path.GetFileNameWithoutExtension(modelFile.Name));
        UploadModel.DisplayName = modelFile.FileName;
        SetIfcConfiguration(modelFile.IFCConfiguration);
        // Writes the formatted name back onto the uploaded file, so the session file and
        // UploadModel.FileName agree afterwards.
        modelFile.FileName = UploadModel.FileName;
        SetIsSynced(FileAssetTypeProperty.IsModelFile(modelFile));
        SetSelectedExternalId(modelFile.ExternalID);
    }

    private void InitializeDrawings(BuildingUploadState session)
    {
        // Set true when any plugin file reports IsDrawing().
        SetHasModel(session.GetPluginFiles().Exists(f => f.IsDrawing()));

        var batch = new UploadBatch();
        batch.Files = session.GetPluginFiles().Where(f => f.IsDrawing()).ToList();
        batch.SetMetadata(session.GetExternalIds());
        // Each new batch starts marked as not done.
        batch.SetIsDone(false);
        DrawingPackage = batch;
    }

    private void InitializeLevels(BuildingUploadState session)
    {
        Levels = new List<LevelInfo>();

        // Only blocks that pass HasMatchingView add a level. Levels are de-duplicated by
        // ExternalID, and the first block seen for a level supplies its data. Example: two
        // matching blocks on level "L1" yield a single LevelInfo.
        foreach (var block in session.GetExportBlocks())
        {
            if (!HasMatchingView(block, session))
            {
                continue;
            }

            var viewLevel = block.GetViewLevel();
            if (!Levels.Exists(l => l.ExternalID == block.GetViewLevel().ExternalID))
            {
                Levels.Add(new LevelInfo
                {
                    ExternalID = viewLevel.ExternalID,
                    Name = viewLevel.Name,
                    Elevation = viewLevel.Elevation.Value,
                    Has3D = true,
                    DefaultDrawingExternalID = viewLevel.DefaultDrawingExternalID,
                    UserType = viewLevel.UserType
                });
            }
        }
    }

    /// <summary>
    /// Model and IFC files are skipped. A View file matches when its Guid equals info.GetAuthor().
    /// Any other file matches when its selected record's Description equals info.GetSummary(). The
    /// first match ends the scan with true.
    /// </summary>
    private bool HasMatchingView(PluginInfo info, BuildingUploadState session)
    {
        foreach (var file in session.GetPluginFiles())
        {
            if (file.FileAssetType == AssetType.Model || file.FileAssetType == AssetType.IFC)
            {
                continue;
            }

            if (file.FileAssetType == AssetType.View && file.Guid == info.GetAuthor())
            {
                return true;
            }

            var selectedId = FileAssetTypeProperty.GetSelectedId(file);
            if (selectedId != null)
            {
                // The file's sheet is looked up by Guid, and its items are searched for the one
                // whose Guid equals the selected id.
                var record = session.FindSheetByGuid(file.Guid).GetItems().Find(r => r.Guid == selectedId);
                if (record != null && record.Description == info.GetSummary())
                {
                    return true;
                }
            }
        }

        return false;
    }

    private string FormatProjectName(string name)
    {
        // The trimmed name gets a suffix that StringResolver.Decode produces from a fixed numeric
        // key.
        return name.Trim() + StringResolver.Decode(344077190);
    }
}
