/*
 * Turns a building and model choice into a committed BuildingModel in the view's upload state.
 * SelectAndCommit rebuilds a saved choice from the service's export settings for the document's
 * first model, CanCommit checks it and asks the service for a selection, and Commit writes it. The
 * selection field is shared state: CanCommit sets it, and Commit and AskUser read it, so Commit
 * has to follow a successful CanCommit. Subclasses supply the building list and the model list for
 * each building.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Upload.RPC.Models;

internal abstract partial class BuildingSelectorBase<T> : WebPageBase, ICommitHandler<BuildingModel, List<T>>
{
    private readonly ExportView view;

    /// <summary>
    /// Result of the last SelectBuildingModel call; null before any CanCommit, and cleared again
    /// each time CanCommit runs.
    /// </summary>
    private BuildingModelSelection selection;

    internal abstract List<PluginWeb_ViewBuildingModel> GetViewBuildings(int buildingId);

    public abstract List<T> Initialize();

    public BuildingSelectorBase(ExportView view, CommandsController controller, int width, int height) : base(view, controller, width, height)
    {
        this.view = view;
        controller.Source = new Uri(string.Join(ResourceStrings.GetString(1302346719), new string[] { view.GetSources().GetBaseAddress(), this.GetPageName() }));
    }

    public void Commit(BuildingModel model)
    {
        string externalId = this.selection.BuildingModelExternalId;

        // An ID of only whitespace, such as "  ", becomes null, so a new GUID is generated in its
        // place.
        if (externalId != null && externalId.Trim() == string.Empty)
        {
            externalId = null;
        }

        model.ExternalID = externalId ?? Guid.NewGuid().ToString();

        // A file name equal to the placeholder from CreateViewModel is replaced by the name of the
        // document's first file; with no files, null goes to the helper.
        if (model.FileName.Equals(ResourceStrings.GetString(1302373591)))
        {
            model.FileName = PathHelper.GetFileName(this.view.GetDocument().GetFiles().FirstOrDefault()?.Name, null);
        }

        this.view.GetUploadState().SetBuildingModel(model);
    }

    public bool SelectAndCommit()
    {
        ServiceClient client = this.view.GetServiceProvider().GetClient();
        Project project = this.view.GetProject();
        int projectId = project == null ? 0 : project.ID;

        List<DocumentModel> documentModels = this.view.GetDocument().GetModels();
        string modelGuid = documentModels.FirstOrDefault()?.Guid;
        string modelName = documentModels.FirstOrDefault()?.Name;

        ExportSettings settings = client.GetExportSettings(projectId, modelGuid, modelName, 0);

        // No saved settings, or a zero model or building ID, means there is nothing to restore.
        if (settings == null || settings.SelectedModelID == 0 || settings.SelectedBuildingID == 0)
        {
            return false;
        }

        // The building must match both ID and name; a renamed building gives no match, and the
        // restore fails.
        int? baseId = client.GetBuildings(projectId)
            .FirstOrDefault(building => building.BuildingID == settings.SelectedBuildingID && building.Name.Equals(settings.SelectedBuildingName))?.BaseID;

        if (!baseId.HasValue || baseId.Value == 0)
        {
            AppLogging.GetLogger().Log(string.Format(ResourceStrings.GetString(1302439719), settings.SelectedBuildingID, settings.SelectedBuildingName), null, false, false);
            return false;
        }

        // Entries without a Model, such as the placeholder from CreateViewModel, are passed over.
        PluginWeb_ViewBuildingModel viewModel = this.GetViewBuildings(settings.SelectedBuildingID)
            .FirstOrDefault(model => model.Model != null && model.Model.ID == settings.SelectedModelID && model.Model.BuildingID == settings.SelectedBuildingID);

        if (viewModel == null)
        {
            AppLogging.GetLogger().Log(string.Format(ResourceStrings.GetString(1302439708), settings.SelectedModelID, settings.SelectedBuildingID), null, false, false);
            return false;
        }

        // FileID comes from the model's main upload, so CanCommit can compare it with the
        // document's model GUID.
        BuildingModel buildingModel = new BuildingModel
        {
            BuildingBaseID = baseId.Value,
            BuildingID = settings.SelectedBuildingID,
            BuildingModelID = settings.SelectedModelID,
            Name = settings.SelectedBuildingName,
            FileID = viewModel.Model.MainUpload.ExternalID,
            FileName = viewModel.FileName
        };

        if (!this.CanCommit(buildingModel))
        {
            return false;
        }

        this.Commit(buildingModel);
        return true;
    }

    public bool CanCommit(BuildingModel model)
    {
        List<DocumentModel> documentModels = this.view.GetDocument().GetModels();
        string modelGuid = documentModels.FirstOrDefault()?.Guid;
        string modelName = documentModels.FirstOrDefault()?.Name;

        string fileId = model.FileID;

        // A FileID that differs from the document's first model GUID is refused; a blank FileID
        // passes this check.
        if (!string.IsNullOrWhiteSpace(fileId) && fileId != modelGuid)
        {
            this.ShowFileMismatchMessage();
            return false;
        }

        string serviceUrl = this.view.GetSettings().GetServiceUrl();
        CADServiceCommandsCADProgramEnum program = CadProgramInfo.GetCurrentProgram();
        BuildRequest request = this.view.GetBuildRequest();
        // A new client is built from the settings URL, the current CAD program and the request
        // token, not taken from the view's service provider.
        ServiceClient client = new ServiceClient(serviceUrl, program, request.GetToken(), null);

        int? projectId = this.view.GetProject()?.ID;

        // With no project, there is no selection and the commit is refused.
        this.selection = null;
        if (projectId.HasValue)
        {
            this.selection = client.SelectBuildingModel(projectId.Value, model.BuildingID, model.BuildingModelID, modelGuid, modelName);
        }

        if (this.selection == null)
        {
            return false;
        }

        BuildingModelValidator validator = new BuildingModelValidator(false);

        if (!validator.Validate(model, ValidationRules.Commit).IsValid)
        {
            return false;
        }

        // The service's ShowMsgBox flag decides whether ConfirmSelection must also agree; without
        // it, a valid selection commits at once.
        return !this.selection.ShowMsgBox || this.ConfirmSelection();
    }

    private void ShowFileMismatchMessage()
    {
        // Shown on the UI thread with a warning icon, a single OK button and a callback that does
        // nothing.
        this.view.GetSources().RunOnUiThread(() =>
        {
            string title = MessageFactory.GetMessage(ResourceStrings.GetString(1302439152));
            string message = MessageFactory.GetMessage(ResourceStrings.GetString(1302439116));

            MessageBoxHelper.Show(
                title,
                message,
                TalbeZa.SharedCommands.MessageBoxCommands.MessageBoxIconType2.Warning,
                () => { },
                new MessageBoxHelper.Button[]
                {
                    new MessageBoxHelper.Button
                    {
                        Text = MessageFactory.GetMessage(ResourceStrings.GetString(1302352229)),
                        Type = TalbeZa.SharedCommands.MessageBoxCommands.MessageBoxButtonType.Ok
                    }
                });
        });
    }

    protected PluginWeb_ViewBuildingModel CreateViewModel(ViewBuilding building)
    {
        // Builds an entry with the placeholder file name and no model name; given a building,
        // Model carries only its ID, otherwise Model is null.
        PluginWeb_ViewBuildingModel viewModel = new PluginWeb_ViewBuildingModel { FileName = ResourceStrings.GetString(1302373591) };

        viewModel.Model = building != null ? new ViewBuildingModel { BuildingID = building.BuildingID } : null;
        viewModel.ModelName = null;
        viewModel.Surroundings = false;

        return viewModel;
    }

    private MessageBoxHelper.Result? AskUser()
    {
        // Reads the title and message of the current selection, so CanCommit must have set one
        // first.
        return MessageBoxHelper.Ask(ResourceStrings.GetString(1302380180), MessageFactory.GetMessage(this.selection.Title), MessageFactory.GetMessage(this.selection.DisplayMessage));
    }
}
