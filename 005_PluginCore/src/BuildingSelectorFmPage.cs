/*
 * Builds a 600 by 600 web page whose address joins a base address from the plugin with a fixed
 * page path, and registers a BuildingSelectorFMCommands object on the web view once its source is
 * set. Initialize supplies the building list, and LoadBuildingModels returns the view models of
 * the building that matches a base ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Upload.RPC.Commands;

internal sealed class BuildingSelectorFmPage : BuildingModelCommitter<FmBuildingInfo>
{
    private readonly UploadPluginBase plugin;

    public BuildingSelectorFmPage(UploadPluginBase plugin, WebView webView) : base(plugin, webView, 600, 600)
    {
        this.plugin = plugin;
        webView.Source = new Uri(string.Join(StringTable.cxg(-417466863), new string[] { plugin.bgj().hsj(), __n4a92d4154450d43ea2f168a4() }));
    }

    protected override string __n4a92d4154450d43ea2f168a4()
    {
        return StringTable.cxg(-417568290);
    }

    public override List<FmBuildingInfo> Initialize()
    {
        return plugin.bgx().fij().bvy();
    }

    public override void OnSourceAssigned(WebView webView)
    {
        BuildingSelectorFMCommands commands = new BuildingSelectorFMCommands(this);
        webView.gkr<BuildingSelectorFMCommands>(commands);
    }

    internal override List<PluginWeb_ViewBuildingModel> LoadBuildingModels(int baseId)
    {
        CadServiceClient fmi = plugin.bgx().fif();
        // With no current building the ID falls back to 0.
        int buildingId = plugin.bgw()?.ID ?? 0;
        ViewBuilding building = fmi.GetViewBuildings(buildingId).Find(x => x.BaseID == baseId);
        List<ViewBuildingModel> buildings = building != null ? fmi.GetViewBuildingModels(building.BuildingID) : new List<ViewBuildingModel>();

        if (!buildings.Any())
        {
            plugin.GetUploadModel().bih = true;
        }

        List<PluginWeb_ViewBuildingModel> convertedBuildings = buildings.Select(x => PluginWeb_ViewBuildingModel.From(x)).ToList();

        // A model from CreateViewModel is appended even when no building matched and building is
        // null, so the returned list always holds at least one entry.
        convertedBuildings.Add(CreateViewModel(building));
        return convertedBuildings;
    }
}
