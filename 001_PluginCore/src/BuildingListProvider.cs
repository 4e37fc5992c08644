/*
 * Loads the buildings and building views for a selection page hosted in a BrowserControl. The
 * constructor points the view at the upload host's base URI plus this provider's resource path.
 * Initialize uses the host's current selection model to fetch ViewBuilding records from the data
 * service and map them to BuildingModel items. GetBuildingViews returns the views for one
 * building, and RegisterCommands wires BuildingSelectorCommands back to this provider.
 */
using Autodesk.Revit.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Upload;
using PluginCore.Upload.RPC;
using PluginCore.Upload.RPC.Commands;
using PluginCore.Upload.RPC.Models;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class BuildingListProvider : PluplaModelSelectionBaseWorker<BuildingModel>
{
    private readonly IUploadHost uploadHost;

    public BuildingListProvider(IUploadHost agent, BrowserControl view) : base(agent, view, 400, 500)
    {
        uploadHost = agent;
        // An empty separator means no slash is inserted, so the text from WebGetBaseUri is
        // followed directly by "view-views".
        view.Source = new Uri(string.Join("",agent.GetPluplaUrl().WebGetBaseUri(), this.GetResourcePath()));
    }

    internal override List<PluginWeb_ViewBuildingModel> GetBuildingViews(int buildingID)
    {
        var revitViewBuildingModelService = uploadHost.GetRevitFacade().GetDataService();
        var viewBuildingModels = revitViewBuildingModelService.GetViewBuildingModels(buildingID);
        // This only ever sets the flag to true. A building that has views does not clear a value
        // set by an earlier call.
        if (viewBuildingModels.Any() == false)
        {
            uploadHost.GetSelectionInfo().IsFromViewCreatedModel = true;
        }
        var mcs = viewBuildingModels.Select(PluginWeb_ViewBuildingModel.From).ToList();
        // The gkc(null) entry is appended after the mapped views, so the list is never empty. A
        // building with no views yields exactly one item.
        mcs.Add(gkc(null));
        return mcs;
    }

    public static PluginWeb_CustomButton CreateCustomButton()
    {
        return new PluginWeb_CustomButton
        {
            CustomSettingsMenu = ResourceStrings.hws(445919434),
            Icon = "ic_engineering_24px",
            Name = PathHelper.cde("#COMMON_LOC#"),
            Placement = ButtonPlacement.BeginningOfToolbar
        };
    }

    protected override string GetResourcePath()
    {
        return "view-views";
    }

    public override void RegisterCommands(BrowserControl browser)
    {
        var x = new BuildingSelectorCommands(this);
        browser.RegisterCommand(x);
    }

    public override List<BuildingModel> Initialize()
    {
        ServiceChannel service = uploadHost.GetRevitFacade().GetDataService();

        ExportResult cl = uploadHost.GetAgentSelectionModel();
        // When the host has no selection model, building ID 0 is passed to the service.
        int buildingID = cl == null ? 0 : cl.ID;
        List<ViewBuilding> buildings = service.GetViewBuildings(buildingID);
        return buildings.Select(a =>
        {
            var mc = new BuildingModel();
            mc.BuildingBaseID = a.BaseID;
            mc.BuildingID = a.BuildingID;
            mc.Name = a.Name;
            return mc;
        }).ToList();
    }
}
