/*
 * Shows the current project's buildings and, for a chosen building, its models, as a 400 by 500
 * web page whose commands come from a BuildingSelectorCommands instance. Initialize gives the
 * building list and GetViewBuildings the model list for one building. The inherited
 * SelectAndCommit and Commit use that model list to store a choice in the view's upload state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Upload.RPC.Commands;
using PluginCore.Upload.RPC.Models;

internal sealed class BuildingSelector : BuildingSelectorBase<BuildingModel>
{
    /// <summary>
    /// Kept here because the base class's own reference to the view is private.
    /// </summary>
    private readonly ExportView exportView;

    #region Constructor

    public BuildingSelector(ExportView view, CommandsController controller) : base(view, controller, 400, 500)
    {
        this.exportView = view;
        // Replaces the Source set by the base constructor with the same join of base address and
        // page name.
        controller.Source = new Uri(string.Join(ResourceStrings.GetString(1302346719), new string[] { view.GetSources().GetBaseAddress(), this.GetPageName() }));
    }

    #endregion

    #region Methods

    #region Public

    public static PluginWeb_CustomButton CreateCustomButton()
    {
        return new PluginWeb_CustomButton
        {
            Placement = CustomButtonPlacement.CustomSettings,
            CustomSettingsMenu = ResourceStrings.GetString(1302439022),
            Icon = ResourceStrings.GetString(1302438983),
            Name = MessageFactory.GetMessage(ResourceStrings.GetString(1302439004))
        };
    }

    public override void RegisterCommands(CommandsController controller)
    {
        var manager = new BuildingSelectorCommands(this);
        controller.AddCommands<BuildingSelectorCommands>(manager);
    }

    public override List<BuildingModel> Initialize()
    {
        ServiceClient client = this.exportView.GetServiceProvider().GetClient();
        Project project = this.exportView.GetProject();
        // A missing project is sent to the service as ID 0.
        int projectId = project == null ? 0 : project.ID;

        List<ViewBuilding> buildings = client.GetBuildings(projectId);

        // Only base ID, building ID and name are copied; every other BuildingModel field keeps its
        // default.
        return buildings.Select(building => new BuildingModel
        {
            BuildingBaseID = building.BaseID,
            BuildingID = building.BuildingID,
            Name = building.Name
        }).ToList();
    }

    #endregion

    #region Internal

    internal override List<PluginWeb_ViewBuildingModel> GetViewBuildings(int buildingId)
    {
        List<ViewBuildingModel> models = this.exportView.GetServiceProvider().GetClient().GetBuildingModels(buildingId);

        if (!models.Any())
        {
            // An empty model list marks the upload state as empty; a non-empty list leaves the
            // flag as it was.
            this.exportView.GetUploadState().IsEmpty = true;
        }

        List<PluginWeb_ViewBuildingModel> viewModels = models.Select(model => PluginWeb_ViewBuildingModel.From(model)).ToList();
        // A placeholder entry with no Model is always appended, so the returned list is never
        // empty.
        viewModels.Add(this.CreateViewModel(null));
        return viewModels;
    }

    #endregion

    #region Protected

    protected override string GetPageName()
    {
        return ResourceStrings.GetString(1302438966);
    }

    #endregion

    #endregion
}
