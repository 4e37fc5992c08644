/*
 * Holds the state of one upload session, built in a single pass by Initialize from a view model,
 * the environment, a discipline catalog, site restrictions and project settings. Initialize first
 * copies plain values, then SetModelProps builds the DrawingPackage of model files, SetFiles
 * builds the ViewerState of drawing files, and SetLevels keeps only levels that some uploaded file
 * shows. OnLoaded runs last, so subclasses see a fully built session. FindFileByGuid and
 * GetExternalIdBytes read ImportPackage and Viewer, so they need Initialize to have run first.
 * SessionTitleProvider supplies a display name from a decoded resource string.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

internal class UploadSession
{
  private bool _isReady;
  private string _projectId;
  private ModelDocument _modelDocument;
  private ViewSiteState _levelSource;
  private PririLorSettings _modelSettings;
  private SiteRestrictions _siteRestrictions;
  private bool _hasModelFile;
  private DrawingPackage _importPackage;
  private bool _hasDrawingFile;
  private ViewerState _viewer;
  private MainUploadModel _context;
  private string _modelExternalId;
  private string _versionTag;
  private List<PririLorFile> _boxFiles;
  private string _ifcConfiguration;
  private string _revisionId;
  private int? _selectedLevelId;
  private int? _selectedDrawingId;
  public bool IsPublicView;
  private bool _isModelLocked;
  public List<DrawingInfo> Drawings = new List<DrawingInfo>();
  public List<LevelInfo> Levels = new List<LevelInfo>();
  /// <summary>
  /// Starts as a fresh instance, so GetErrorLog returns a usable object even before SetErrorLog is
  /// called.
  /// </summary>
  private CompositeKey _errorLog = new CompositeKey();

  public bool GetIsReady()
  {
    return this._isReady;
  }

  public void SetIsReady(bool value)
  {
    this._isReady = value;
  }

  public string GetProjectId()
  {
    return this._projectId;
  }

  public void SetProjectId(string value)
  {
    this._projectId = value;
  }

  public ModelDocument GetModelDocument()
  {
    return this._modelDocument;
  }

  public void SetModelDocument(ModelDocument value)
  {
    this._modelDocument = value;
  }

  public ViewSiteState GetLevelSource()
  {
    return this._levelSource;
  }

  public void SetLevelSource(ViewSiteState value)
  {
    this._levelSource = value;
  }

  public PririLorSettings ModelSettings {
    get => this._modelSettings;
    set => this._modelSettings = value;
  }

  public SiteRestrictions GetSiteRestrictions()
  {
    return this._siteRestrictions;
  }

  public void SetSiteRestrictions(SiteRestrictions value)
  {
    this._siteRestrictions = value;
  }

  public bool GetHasModelFile()
  {
    return this._hasModelFile;
  }

  public void SetHasModelFile(bool value)
  {
    this._hasModelFile = value;
  }

  public DrawingPackage ImportPackage {
    get => this._importPackage;
    set => this._importPackage = value;
  }

  public bool GetHasDrawingFile()
  {
    return this._hasDrawingFile;
  }

  public void SetHasDrawingFile(bool value)
  {
    this._hasDrawingFile = value;
  }

  public ViewerState Viewer {
    get => this._viewer;
    set => this._viewer = value;
  }

  public MainUploadModel GetContext()
  {
    return this._context;
  }

  public void SetContext(MainUploadModel value)
  {
    this._context = value;
  }

  public string GetModelExternalId()
  {
    return this._modelExternalId;
  }

  public void SetModelExternalId(string value)
  {
    this._modelExternalId = value;
  }

  public string GetVersionTag()
  {
    return this._versionTag;
  }

  public void SetVersionTag(string value)
  {
    this._versionTag = value;
  }

  public List<PririLorFile> BoxFiles {
    get => this._boxFiles;
    set => this._boxFiles = value;
  }

  public string GetIfcConfiguration()
  {
    return this._ifcConfiguration;
  }

  public void SetIfcConfiguration(string value)
  {
    this._ifcConfiguration = value;
  }

  public string GetRevisionId()
  {
    return this._revisionId;
  }

  public void SetRevisionId(string value)
  {
    this._revisionId = value;
  }

  public int? GetSelectedLevelId()
  {
    return this._selectedLevelId;
  }

  public void SetSelectedLevelId(int? value)
  {
    this._selectedLevelId = value;
  }

  public int? GetSelectedDrawingId()
  {
    return this._selectedDrawingId;
  }

  public void SetSelectedDrawingId(int? value)
  {
    this._selectedDrawingId = value;
  }

  public bool GetIsModelLocked()
  {
    return this._isModelLocked;
  }

  public void SetIsModelLocked(bool value)
  {
    this._isModelLocked = value;
  }

  /// <summary>
  /// Returns a new, empty dictionary on every call; nothing in the session keeps or fills it.
  /// </summary>
  public Dictionary<int, string> CreateLookup()
  {
    return new Dictionary<int, string>();
  }

  public CompositeKey GetErrorLog()
  {
    return this._errorLog;
  }

  public void SetErrorLog(CompositeKey value)
  {
    this._errorLog = value;
  }

  /// <summary>
  /// Encodes the main model's ExternalID as UTF-8; ImportPackage must already be set by Initialize,
  /// and a null ExternalID makes Encoding.GetBytes throw.
  /// </summary>
  public byte[] GetExternalIdBytes()
  {
    return Encoding.UTF8.GetBytes(this.ImportPackage.Model.ExternalID);
  }

  /// <summary>
  /// Searches the viewer's drawing files first and then the package's sub-models, matching on
  /// either Guid or ExternalID. The first match wins, and null comes back when nothing matches.
  /// </summary>
  public PluginWeb_File FindFileByGuid(string externalId)
  {
    return this.Viewer.Files.Concat<PluginWeb_File>((IEnumerable<PluginWeb_File>) this.ImportPackage.SubModels).FirstOrDefault<PluginWeb_File>(file =>
    {
      if (file.Guid == externalId)
        return true;
      return file.ExternalID == externalId;
    });
  }

  /// <summary>
  /// Virtual so a subclass can supply its own context type; Initialize never calls it and takes the
  /// context from the view model.
  /// </summary>
  public virtual MainUploadModel CreateContext()
  {
    return new MainUploadModel();
  }

  /// <summary>
  /// Empty hook that Initialize calls after every other step, so an override can rely on the
  /// package, viewer and levels being in place.
  /// </summary>
  protected virtual void OnLoaded(BuildingUploadState viewModel)
  {
  }

  /// <summary>
  /// SetSiteRestrictions must run before SetModelProps, which reads the restrictions to decide
  /// whether surroundings are included.
  /// </summary>
  public void Initialize(
    BuildingUploadState viewModel,
    EnvironmentHelper environment,
    DisciplineCatalog catalog,
    SiteRestrictions siteRestrictions,
    PririLorSettings projectSettings)
  {
    this.SetProjectId(environment.GetProjectInfo().GetId());
    this.SetModelDocument(environment.GetModelDocument());
    this.SetLevelSource(environment.GetLevelSource());
    this.ModelSettings = projectSettings;
    this.SetSiteRestrictions(siteRestrictions);
    this.SetRevisionId(viewModel.GetSourceName());
    this.SetContext(viewModel.GetMainUpload());
    this.SetModelProps(viewModel, catalog);
    this.SetFiles(viewModel);
    this.SetLevels(viewModel);
    this.OnLoaded(viewModel);
  }

  private void SetModelProps(BuildingUploadState viewModel, DisciplineCatalog catalog)
  {
    DrawingPackage package = new DrawingPackage();
    package.SubModels = viewModel.GetUploadFiles().Where<PluginWeb_File>(file => file.IsModel()).ToList<PluginWeb_File>();
    package.Model = viewModel.GetBuildingModel();
    package.SetHasUnlinkedSheets(viewModel.HasUnlinkedSheets);
    package.SetIncludesSurroundings(this.GetSiteRestrictions()?.Surroundings ?? false);
    this.ImportPackage = package;
    Vector3D origin;
    double elevation;
    // The catalog returns the version and gives back the origin and elevation through out
    // parameters, which are stored on the package right after.
    this.ImportPackage.SetVersion(catalog.GetVersion(out origin, out elevation));
    this.ImportPackage.Origin = origin;
    this.ImportPackage.Elevation = elevation;
    this.ImportPackage.ExportDate = catalog.GetExportDate();
    this.IsPublicView = viewModel.IsReadOnly;
    // Checks only the sub-models picked out by IsModel() for one whose asset type is Model.
    this.SetHasModelFile(this.ImportPackage.SubModels.Exists(file => file.FileAssetType == ExportItemKind.Model));
    // Single throws unless exactly one uploaded file has the Model asset type, so zero or several
    // model files stop Initialize here.
    PluginWeb_File pluginWebFile = viewModel.UploadFiles.Single<PluginWeb_File>(let => let.FileAssetType == ExportItemKind.Model);
    this.ImportPackage.ModelType = this.FormatRevitName(Path.GetFileNameWithoutExtension(pluginWebFile.Name));
    // ModelName keeps the file's original FileName, read before the next steps overwrite it with
    // ModelType.
    this.ImportPackage.ModelName = pluginWebFile.FileName;
    this.SetIfcConfiguration(pluginWebFile.IFCConfiguration);
    // Overwrites the upload file's name with the formatted model type, which changes the view
    // model's file object itself.
    pluginWebFile.FileName = this.ImportPackage.ModelType;
    this.SetIsModelLocked(FileKeyBuilder.IsLocked(pluginWebFile));
    this.SetModelExternalId(pluginWebFile.ExternalID);
  }

  private void SetFiles(BuildingUploadState viewModel)
  {
    // The drawing flag and the viewer's file list use the same IsDrawing() test, so the flag is
    // true exactly when Files is non-empty.
    this.SetHasDrawingFile(viewModel.GetUploadFiles().Exists(file => file.IsDrawing()));
    ViewerState viewer = new ViewerState();
    viewer.Files = viewModel.GetUploadFiles().Where<PluginWeb_File>(file => file.IsDrawing()).ToList<PluginWeb_File>();
    viewer.SetSheetNames(viewModel.GetSheetNames());
    viewer.SetIsDirty(false);
    this.Viewer = viewer;
  }

  private void SetLevels(BuildingUploadState viewModel)
  {
    List<BuildingLevel> levels = viewModel.GetLevels();
    // Replaces the list on each call rather than adding to the previous levels.
    this.Levels = new List<LevelInfo>();
    foreach (BuildingLevel level in levels)
    {
      if (!this.HasViewInView(level, viewModel))
        continue;
      // Levels are deduplicated by ExternalID, and the first level seen with a given ID is the one
      // kept.
      if (!this.Levels.Exists(info => info.ExternalID == level.GetInfo().ExternalID))
      {
        // Elevation.Value throws if the level info has no elevation; Has3D is always set to true.
        this.Levels.Add(new LevelInfo()
        {
          ExternalID = level.GetInfo().ExternalID,
          Name = level.GetInfo().Name,
          Elevation = level.GetInfo().Elevation.Value,
          Has3D = true,
          DefaultDrawingExternalID = level.GetInfo().DefaultDrawingExternalID,
          UserType = level.GetInfo().UserType
        });
      }
    }
  }

  /// <summary>
  /// Model and IFC files never count. A View file counts when its Guid equals the level's Guid. Any
  /// other file counts when FileKeyBuilder gives it a key, the view found by the file's Guid holds
  /// a view with that key as its Guid, and that view's ElementId equals the level's.
  /// </summary>
  private bool HasViewInView(BuildingLevel level, BuildingUploadState viewModel)
  {
    foreach (PluginWeb_File file in viewModel.GetUploadFiles())
    {
      if (file.FileAssetType == ExportItemKind.Model || file.FileAssetType == ExportItemKind.IFC)
        continue;
      if (file.FileAssetType == ExportItemKind.View && file.Guid == level.GetGuid())
        return true;
      string guid = FileKeyBuilder.GetKey(file);
      if (guid != null)
      {
        // FindViewByGuid's result is used without a null check, so every keyed file's Guid is
        // expected to resolve to a view.
        DrawingInfo2 view = viewModel.FindViewByGuid(file.Guid).GetViews().Find(data => data.Guid == guid);
        if (view != null && view.ElementId == level.GetElementId())
          return true;
      }
    }
    return false;
  }

  /// <summary>
  /// Trims the name and appends a suffix read from the resource decoder.
  /// </summary>
  private string FormatRevitName(string modelType)
  {
    return modelType.Trim() + ResourceDecoder.GetString(1125787202);
  }
}

/// <summary>
/// Supplies only a display name, read from the resource decoder, on top of the base formatter.
/// </summary>
internal sealed class SessionTitleProvider : ExportFormatterBase
{
  public override string GetDisplayName()
  {
    return ResourceDecoder.GetString(1125853018);
  }
}
