/*
 * Builds a building selector web page and shows it in a web view. Its URL is the string from
 * uploadPlugin.bgj().hsj() joined with a fixed page path. Assigning the source registers a
 * BuildingSelectorCommands object for this page on the web view through gkr. Initialize lists the
 * buildings for the current record, and LoadBuildingModels lists the models of one chosen
 * building. BuildingLogList joins the text of its items with " | ".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.IFC.Export.UI;
using PluginCore;
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Upload;
using PluginCore.Upload.RPC.Commands;
using PluginCore.Upload.RPC.Models;

internal sealed class BuildingSelectorPage : BuildingModelCommitter<BuildingModel>
{
	public BuildingSelectorPage(UploadPluginBase uploadPlugin, WebView webView) : base(uploadPlugin, webView, 400, 500)
	{
		this.uploadPlugin = uploadPlugin;
		// Uri(string) only accepts an absolute URI and the page path starts with "/", so the hsj()
		// result must supply the absolute base.
		webView.Source = new global::System.Uri(string.Join("", new string[]
		{
			uploadPlugin.bgj().hsj(),
			this.GetPagePath()
		}));
	}

	internal override List<PluginWeb_ViewBuildingModel> LoadBuildingModels(int buildingId)
	{
		List<ViewBuildingModel> list = this.uploadPlugin.bgx().fif().GetViewBuildingModels(buildingId);
		bool noModels = !list.Any<ViewBuildingModel>();
		if (noModels)
		{
			// A building with no models sets bih on the upload model; the list is still built and
			// returned.
			this.uploadPlugin.GetUploadModel().bih = true;
		}
		List<PluginWeb_ViewBuildingModel> viewModels = (from model in list
		select PluginWeb_ViewBuildingModel.From(model)).ToList<PluginWeb_ViewBuildingModel>();
		// Always adds one last entry from CreateViewModel(null), so a building with no models
		// still returns one item.
		viewModels.Add(base.CreateViewModel(null));
		return viewModels;
	}

	public static PluginWeb_CustomButton CreateCustomButton()
	{
		return new PluginWeb_CustomButton
		{
			CustomSettingsMenu = "Choose building to export this model to:",
			Icon = "ifcEXPORT-PROJ",
			Name = Localizer.dbp("prop_export_IFC_Project"),
			Placement = default(ButtonPlacement)
		};
	}

	protected override string GetPagePath()
	{
		return "/views/vue?plugin=BuildingSelector&view=building-selector";
	}

	public override void OnSourceAssigned(WebView webView)
	{
		BuildingSelectorCommands buildingSelectorCommands = new BuildingSelectorCommands(this);
		webView.gkr(buildingSelectorCommands);
	}

	public override List<BuildingModel> Initialize()
	{
		CadServiceClient cadServiceClient = this.uploadPlugin.bgx().fif();
		BuildingRecord record = this.uploadPlugin.bgw();
		// A null record passes ID 0 to GetViewBuildings.
		int recordId = (record != null) ? record.ID : 0;
		List<ViewBuilding> list = cadServiceClient.GetViewBuildings(recordId);
		return list.Select((ViewBuilding building) => new BuildingModel
		{
			BuildingBaseID = building.BaseID,
			BuildingID = building.BuildingID,
			Name = building.Name
		}).ToList<BuildingModel>();
	}

	private readonly UploadPluginBase uploadPlugin;
}

internal sealed class BuildingLogList : List<ItemCollection>
{
	public override string ToString()
	{
		string text = string.Empty;
		foreach (ItemCollection item in this)
		{
			// Each item is followed by " | ", so items "a" and "b" give "a | b | ". An empty list
			// returns an empty string.
			text = text + item.ToString() + " | ";
		}
		return text;
	}
}
