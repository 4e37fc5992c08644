/*
 * Turns the building and model chosen for the current project into a BuildingModel and stores it
 * in the controller's state, while the class also serves as a web-view request whose page address
 * is set at construction. TryCommitSelection reads the export settings for the project and its
 * first report view, resolves the building's base id from the service's building list, and finds
 * the matching view model among those the subclass returns from GetViewBuildingModels. It then
 * builds the model and passes it through CanCommit and Commit in that order. CanCommit fetches the
 * server-side selection into a shared field that Commit later reads, so Commit depends on a prior
 * CanCommit that left that field set. A file that does not belong to the open view triggers a
 * warning box, shown through the host's exclusive runner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

internal abstract partial class BuildingModelCommitter<T> : ViewRequest,
ICommitHandler<PluginCore.Shared.Models.BuildingModel, System.Collections.Generic.List<T>>
{
    private readonly UploadControllerBase controller;
    /// <summary>
    /// Written only by CanCommit, which sets it to null when there is no project or the service
    /// returns nothing. Commit and ShowSelectionConfirm both read it without a null check.
    /// </summary>
    private PluginCore.RPC.BuildingModelSelection selection;
    /// <summary>
    /// Supplies the view models for one building id; TryCommitSelection picks the one whose model
    /// and building ids match the saved selection.
    /// </summary>
    internal abstract System.Collections.Generic.List<PluginCore.Shared.Models.PluginWeb_ViewBuildingModel> GetViewBuildingModels(
    int buildingId);
    public abstract System.Collections.Generic.List<T> Initialize();
    public BuildingModelCommitter(
        UploadControllerBase controller,
        ServiceWebView webView,
        int width,
        int height) : base(controller, webView, width, height)
    {
        this.controller = controller;
        // The page address is the host title and GetContentName joined by a resolved separator
        // string.
        webView.Source = new System.Uri(string.Join(StringResolver.Decode(344105391), new string[]{
            controller.GetCommandHost().GetHostTitle(), GetContentName() }));
    }
    public void Commit(
        PluginCore.Shared.Models.BuildingModel model)
    {
        string externalId = selection.BuildingModelExternalId;
        // A blank or whitespace-only external id is treated as missing. For example "  " becomes
        // null, so the model gets a fresh GUID string instead of an empty id.
        if (externalId != null)
        {
            if (externalId.Trim() == string.Empty)
            {
                externalId = null;
            }
        }
        model.ExternalID = externalId ?? System.Guid.NewGuid().ToString();
        // This placeholder is the same resolved string CreateViewModel puts in FileName. A model
        // still carrying it is renamed from the host's first model, and null is passed when the
        // host has no models.
        if (model.FileName.Equals(StringResolver.Decode(344080039)))
        {
            model.FileName = StringHelpers.AppendCleanedName(controller.GetHostContext().GetModels().FirstOrDefault()?.Name, null);
        }
        // The model replaces whatever building model the controller state held.
        controller.GetState().ReplaceBuildingModel(model);
    }
    public bool TryCommitSelection()
    {
        // The filter instance carries the export settings, so its MatchesBuilding and MatchesModel
        // methods can be handed to FirstOrDefault as predicates.
        BuildingModelCommitter<T>.SelectionFilter filter = new BuildingModelCommitter<T>.SelectionFilter();
        CadServiceClient client = controller.GetSessionInfo().GetService();
        ProjectViewSite site = controller.GetClient();
        int projectId;
        if (site == null)
        {
            // Without a project site the service calls below use id 0.
            projectId = 0;
        }
        else
        {
            projectId = site.ID;
        }
        // Only the first report view is consulted. When the list is empty, both guid and name are
        // null.
        System.Collections.Generic.List<ReportSection> sections = controller.GetHostContext().GetViews();
        string sectionGuid = sections.FirstOrDefault()?.Guid;
        string sectionName = sections.FirstOrDefault()?.Name;
        filter.Selection = client.GetExportSettings(projectId, sectionGuid, sectionName, 0);
        // A selected model or building id of 0 counts as nothing chosen.
        if (filter.Selection == null || filter.Selection.SelectedModelID == 0 || filter.Selection.SelectedBuildingID == 0)
        {
            return false;
        }
        // The building must match both the selected id and name. A missing building and a BaseID
        // of 0 are both rejected and logged.
        System.Nullable<int> baseId = client.GetBuildings(projectId).FirstOrDefault(filter.MatchesBuilding)?.BaseID;
        if (!baseId.HasValue || baseId.Value == 0)
        {
            ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344145239),
            filter.Selection.SelectedBuildingID, filter.Selection.SelectedBuildingName), null, false, false);
            return false;
        }
        // Model lookup uses the subclass's view models for the selected building. A miss is logged
        // with the model and building ids.
        PluginCore.Shared.Models.PluginWeb_ViewBuildingModel viewModel = GetViewBuildingModels(
        filter.Selection.SelectedBuildingID).FirstOrDefault(filter.MatchesModel);
        if (viewModel == null)
        {
            ErrorLogger.GetInstance().Log(string.Format(StringResolver.Decode(344145260),
            filter.Selection.SelectedModelID, filter.Selection.SelectedBuildingID), null, false, false);
            return false;
        }
        // FileID comes from the view model's main upload. FileName may still be the placeholder,
        // which Commit then replaces.
        PluginCore.Shared.Models.BuildingModel model = new PluginCore.Shared.Models.BuildingModel
        {
            BuildingBaseID = baseId.Value,
            BuildingID = filter.Selection.SelectedBuildingID,
            BuildingModelID = filter.Selection.SelectedModelID,
            Name = filter.Selection.SelectedBuildingName,
            FileID = viewModel.Model.MainUpload.ExternalID,
            FileName = viewModel.FileName
        };
        // CanCommit also fills the selection field that Commit reads next, so this order must
        // stay.
        if (!CanCommit(model))
        {
            return false;
        }
        Commit(model);
        return true;
    }
    public bool CanCommit(
        PluginCore.Shared.Models.BuildingModel model)
    {
        System.Collections.Generic.List<ReportSection> sections = controller.GetHostContext().GetViews();
        string sectionGuid = sections.FirstOrDefault()?.Guid;
        string sectionName = sections.FirstOrDefault()?.Name;
        string fileId = model.FileID;
        // A blank FileID skips the comparison. For example, FileID "abc" against a first-view guid
        // "xyz" shows the mismatch warning and returns false.
        if (!string.IsNullOrWhiteSpace(fileId) && fileId != sectionGuid)
        {
            NotifyFileMismatch();
            return false;
        }
        string token = controller.GetDocument().GetAccessToken();
        PluginCore.RPC.CADServiceCommandsCADProgramEnum program = CadProgramRegistry.GetProgram();
        TextPreset preset = controller.GetWorkspace();
        // A new client is built from the document's access token, the registered CAD program and
        // the workspace code, separate from the session service used in TryCommitSelection.
        CadServiceClient client = new CadServiceClient(token, program, preset.GetCode(), null);
        System.Nullable<int> projectId = controller.GetClient()?.ID;
        if (projectId.HasValue)
        {
            // Without a project id the previous selection is cleared, so the check below fails.
            selection = client.GetBuildingModelSelection(projectId.Value, model.BuildingID, new System.Nullable<int>(model.BuildingModelID), sectionGuid, sectionName);
        }
        else
        {
            selection = null;
        }
        if (selection == null)
        {
            return false;
        }
        // Validation failures are reported through the validator's own message box path and stop
        // the commit.
        BuildingModelValidator validator = new BuildingModelValidator(false);
        if (!validator.ValidateAndReport(model, MessageBoxOptions.Default).IsValid)
        {
            return false;
        }
        // When the selection asks for a message box, only a Positive answer commits; any other
        // answer, including null, returns false.
        return !selection.ShowMsgBox || ShowSelectionConfirm() == ConfirmResult.Positive;
    }
    private void NotifyFileMismatch()
    {
        ModalWindowManager host = controller.GetCommandHost();
        // The warning delegate is created once and kept in a static field for later calls.
        System.Action show = BuildingModelCommitter<T>.MessageBoxPresenter.CachedAction;
        if (show == null)
        {
            show = new System.Action(BuildingModelCommitter<T>.MessageBoxPresenter.Instance.ShowMessageBox);
            BuildingModelCommitter<T>.MessageBoxPresenter.CachedAction = show;
        }
        // The warning box runs through the command host's exclusive runner.
        host.RunExclusive(show);
    }
    protected PluginCore.Shared.Models.PluginWeb_ViewBuildingModel CreateViewModel(
        PluginCore.RPC.ViewBuilding building)
    {
        // New view models start with the placeholder file name that Commit later swaps for a real
        // one. Model is null when no building is given.
        PluginCore.Shared.Models.PluginWeb_ViewBuildingModel viewModel = new PluginCore.Shared.Models.PluginWeb_ViewBuildingModel
        {
            FileName = StringResolver.Decode(344080039)
        };
        PluginCore.RPC.ViewBuildingModel model;
        if (building != null)
        {
            model = new PluginCore.RPC.ViewBuildingModel();
            model.BuildingID = building.BuildingID;
        }
        else
        {
            model = null;
        }
        viewModel.Model = model;
        viewModel.ModelName = null;
        viewModel.Surroundings = false;
        return viewModel;
    }
    private System.Nullable<ConfirmResult> ShowSelectionConfirm()
    {
        // The title is a resolved string; the caption and message come from the selection and are
        // translated before display.
        return MessageBoxDialog.ShowConfirm(StringResolver.Decode(344073444),
        SettingsCatalog.Translate(selection.Title), SettingsCatalog.Translate(selection.DisplayMessage));
    }
    /// <summary>
    /// Shows a translated warning box with a single OK button; its close callback is a cached no-op
    /// delegate.
    /// </summary>
    [System.Serializable]
    private sealed class MessageBoxPresenter
    {
        public static System.Action NoOpAction;
        public static System.Action CachedAction;
        public static readonly BuildingModelCommitter<T>.MessageBoxPresenter Instance = new BuildingModelCommitter<T>.MessageBoxPresenter();
        internal void ShowMessageBox()
        {
            string title = SettingsCatalog.Translate(StringResolver.Decode(344145536));
            string message = SettingsCatalog.Translate(StringResolver.Decode(344145596));
            System.Action onClose = BuildingModelCommitter<T>.MessageBoxPresenter.NoOpAction;
            if (onClose == null)
            {
                onClose = new System.Action(() => { });
                BuildingModelCommitter<T>.MessageBoxPresenter.NoOpAction = onClose;
            }
            MessageBoxDialog.ButtonSpec[] buttons = new MessageBoxDialog.ButtonSpec[1];
            MessageBoxDialog.ButtonSpec okButton = new MessageBoxDialog.ButtonSpec();
            okButton.Text = SettingsCatalog.Translate(StringResolver.Decode(344115989));
            okButton.ButtonType = TalbeZa.SharedCommands.MessageBoxCommands.MessageBoxButtonKind.OK;
            buttons[0] = okButton;
            MessageBoxDialog.ShowMessageBox(title, message, TalbeZa.SharedCommands.MessageBoxCommands.MessageBoxIconKind.Warning, onClose, buttons);
        }
    }
    /// <summary>
    /// Holds the export settings from TryCommitSelection and tests candidates against them.
    /// </summary>
    private sealed class SelectionFilter
    {
        public PluginCore.RPC.ExportSettings Selection;
        internal bool MatchesBuilding(PluginCore.RPC.ViewBuilding building)
        {
            if (building.BuildingID != Selection.SelectedBuildingID)
            {
                return false;
            }
            // string.Equals here is ordinal and case-sensitive, so names that differ only in case
            // do not match.
            return building.Name.Equals(Selection.SelectedBuildingName);
        }
        internal bool MatchesModel(PluginCore.Shared.Models.PluginWeb_ViewBuildingModel viewModel)
        {
            // A null Model yields a null id, which never equals an int, so Model.BuildingID below
            // is only read when Model is set.
            if (viewModel.Model?.ID != Selection.SelectedModelID)
            {
                return false;
            }
            return viewModel.Model.BuildingID == Selection.SelectedBuildingID;
        }
    }
}
