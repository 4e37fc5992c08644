/*
 * Commits a chosen building model into the session's upload model. TryCommit reads the stored
 * export settings for the current project and the first asset source, resolves the building's base
 * ID and the model's file, builds a BuildingModel, then runs CanCommit and Commit in that order.
 * CanCommit loads the building-model selection into _modelSelection, which Commit and miGetMessage
 * dereference afterwards, so both depend on a successful CanCommit first. Subclasses supply the
 * model list through LoadBuildingModels and Initialize.
 */
using TalbeZa.SharedCommands.MessageBoxCommands;
using PluginCore.RPC;
using PluginCore.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;


#nullable enable
internal abstract partial class BuildingModelCommitter<T0>
  : PageBase,
    ICommands<BuildingModel, List<T0>>
{
  private readonly UploadPluginBase _mainInterfaceM0;
  /// <summary>
  /// Set by every CanCommit that gets past the file check. It is null when there is no project or
  /// the service returns no selection.
  /// </summary>
  private BuildingModelSelection? _modelSelection;

  public BuildingModelCommitter(UploadPluginBase plugin, WebView webView, int minimumWidth, int minimumHeight)
    : base(plugin, webView, minimumWidth, minimumHeight)
  {
    this._mainInterfaceM0 = plugin;
    // The page source is the plugin's owner key and a page-specific value, joined with a separator
    // from the string table.
    webView.Source = new Uri(string.Join(StringTable.cxg(-417466863), plugin.bgj().GetOwnerKey(), this.__n4a92d4154450d43ea2f168a4()));
  }

  internal abstract List<PluginWeb_ViewBuildingModel> LoadBuildingModels(int buildingId);

  public abstract List<T0> Initialize();

  public void Commit(BuildingModel buildingModel)
  {
    // A blank external ID from the selection counts as missing and is replaced by a new GUID, so
    // the model always gets a non-empty ID.
    string? buildingModelExternalId = this._modelSelection!.BuildingModelExternalId;
    if (buildingModelExternalId != null)
    {
      if (buildingModelExternalId.Trim() == string.Empty)
        buildingModelExternalId = null;
    }
    string? str1 = buildingModelExternalId;
    if (str1 == null)
    {
      str1 = Guid.NewGuid().ToString();
    }
    buildingModel.ExternalID = str1;
    // This is the placeholder name that CreateViewModel writes. It is swapped for the first upload
    // state's name with a suffix appended.
    if (buildingModel.FileName.Equals(StringTable.cxg(-417502951)))
    {
      UploadState? uploadState = this._mainInterfaceM0.GetSessionServices().hrr().FirstOrDefault<UploadState>();
      buildingModel.FileName = TextHelper.AppendSuffix(uploadState?.Name, null);
    }
    this._mainInterfaceM0.GetUploadModel().bje(buildingModel);
  }

  public bool TryCommit()
  {
    CadServiceClient serviceClient = this._mainInterfaceM0.bgx().fif();
    // With no project, 0 is passed as the project ID.
    int projectId = this._mainInterfaceM0.bgw()?.ID ?? 0;
    List<AssetSource> assetSources = this._mainInterfaceM0.GetSessionServices().hru();
    ExportSettings? buildingModelSelection = serviceClient.GetExportSettings(projectId, assetSources.FirstOrDefault<AssetSource>()?.Guid, assetSources.FirstOrDefault<AssetSource>()?.Name, 0);
    // Missing settings, or a zero selected model or building, means nothing was stored to commit.
    if (buildingModelSelection == null || buildingModelSelection.SelectedModelID == 0 || buildingModelSelection.SelectedBuildingID == 0)
      return false;
    // The building must match both the stored ID and the stored name. Its BaseID becomes
    // BuildingBaseID, and 0 means no match.
    int num = serviceClient.GetViewBuildings(projectId).FirstOrDefault<ViewBuilding>(a =>
    {
      if (a.BuildingID == buildingModelSelection.SelectedBuildingID)
        return a.Name.Equals(buildingModelSelection.SelectedBuildingName);
      return false;
    })?.BaseID ?? 0;
    if (num == 0)
    {
      AppLogger.GetInstance().Log(string.Format(StringTable.cxg(-417568023), (object) buildingModelSelection.SelectedBuildingID, (object) buildingModelSelection.SelectedBuildingName), null, false, false);
      return false;
    }
    // The model must belong to the selected building as well as carry the selected model ID.
    PluginWeb_ViewBuildingModel? pluginWebViewBuildingModel = this.LoadBuildingModels(buildingModelSelection.SelectedBuildingID).FirstOrDefault<PluginWeb_ViewBuildingModel>(a => a.Model.ID == buildingModelSelection.SelectedModelID && a.Model.BuildingID == buildingModelSelection.SelectedBuildingID);
    if (pluginWebViewBuildingModel == null)
    {
      AppLogger.GetInstance().Log(string.Format(StringTable.cxg(-417568046), (object) buildingModelSelection.SelectedModelID, (object) buildingModelSelection.SelectedBuildingID), null, false, false);
      return false;
    }
    BuildingModel buildingModel = new BuildingModel()
    {
      BuildingBaseID = num,
      BuildingID = buildingModelSelection.SelectedBuildingID,
      BuildingModelID = buildingModelSelection.SelectedModelID,
      Name = buildingModelSelection.SelectedBuildingName,
      FileID = pluginWebViewBuildingModel.Model.MainUpload.ExternalID,
      FileName = pluginWebViewBuildingModel.FileName
    };

    if (!this.CanCommit(buildingModel))
      return false;
    this.Commit(buildingModel);
    return true;
  }

  public bool CanCommit(BuildingModel buildingModel)
  {
    List<AssetSource> assetSources = this._mainInterfaceM0.GetSessionServices().hru();
    string? str1 = assetSources.FirstOrDefault<AssetSource>()?.Guid;
    string? str2 = assetSources.FirstOrDefault<AssetSource>()?.Name;
    string fileId = buildingModel.FileID;
    // A non-blank FileID that differs from the first asset source's Guid means the model is bound
    // to another file, so a warning is shown and the commit is refused. A blank FileID passes this
    // check.
    if (!string.IsNullOrWhiteSpace(fileId) && !(fileId == str1))
    {
      this.miOnUnableToCommit();
      return false;
    }
    CadServiceClient serviceClient = new CadServiceClient(this._mainInterfaceM0.bgy().mti(), ProgramContext.GetProgram(), this._mainInterfaceM0.bgz().esk(), null);
    int? projectId = this._mainInterfaceM0.bgw()?.ID;
    // With no project, _modelSelection is cleared, which rejects the commit.
    if (projectId.HasValue)
      this._modelSelection = serviceClient.GetBuildingModelSelection(projectId.Value, buildingModel.BuildingID, new int?(buildingModel.BuildingModelID), str1, str2);
    else
      this._modelSelection = null;
    if (this._modelSelection == null)
      return false;
    BuildingModelValidator validator = new BuildingModelValidator(false);
    // Validation failure rejects the commit before any prompt is shown.
    if (!validator.djy(buildingModel, MessageBoxSettings.Default).IsValid)
      return false;
    // When the selection asks for a message box, the result of jec decides the outcome. Otherwise
    // the commit is allowed.
    return !this._modelSelection.ShowMsgBox || this.jec();
  }

  private void miOnUnableToCommit()
  {
    // Shows a warning box with a single primary button and an empty callback, run through the
    // owner's RunGuarded.
    this._mainInterfaceM0.bgj().RunGuarded((Action) (() =>
    {
      string caption = Localizer.dbp(StringTable.cxg(-417568450));
      string message = Localizer.dbp(StringTable.cxg(-417568510));
      MessageBoxService.Show(caption, message, MessageBoxIconKind.Warning, () => { },
          new MessageBoxService.ButtonSpec[1]
          {
              new MessageBoxService.ButtonSpec()
              {
                  ButtonText = Localizer.dbp(StringTable.cxg(-417489749)),
                  ButtonType = MessageBoxButtonType.Primary
              }
          });
    }));
  }

  protected PluginWeb_ViewBuildingModel CreateViewModel(ViewBuilding? viewBuilding)
  {
    // Placeholder row whose file name is the marker that Commit replaces. Model is null when no
    // building is given.
    return new PluginWeb_ViewBuildingModel()
    {
      FileName = StringTable.cxg(-417502951),
      Model = viewBuilding != null ? new ViewBuildingModel()
      {
        BuildingID = viewBuilding.BuildingID
      } : null,
      ModelName = null,
      Surroundings = false
    };
  }

  /// <summary>
  /// Reads the title and message from _modelSelection, so it is valid only after CanCommit has set
  /// it.
  /// </summary>
  private MessageBoxService.vz? miGetMessage() => MessageBoxService.ShowDialog(StringTable.cxg(-417500326), Localizer.dbp(this._modelSelection!.Title), Localizer.dbp(this._modelSelection!.DisplayMessage));
}
