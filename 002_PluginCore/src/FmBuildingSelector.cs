/*
 * Drives a web-based building picker. The constructor points the view at an address joined from
 * the host title and a content name. Initialize feeds the view the buildings from the session
 * request, and ConfigureChannel registers the command object that the page calls back into.
 * GetViewBuildingModels turns the stored models of the building matching a base id into view
 * models.
 */
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Upload.RPC.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class FmBuildingSelector : BuildingModelCommitter<FmBuildingInfo>
{
	private readonly UploadControllerBase plugin;

	public FmBuildingSelector(UploadControllerBase plugin, ServiceWebView editor) : base(plugin, editor, 600, 600)
	{
		this.plugin = plugin;
		editor.Source = new Uri(string.Join(StringResolver.Decode(344105391), new string[]
		{
			plugin.GetCommandHost().GetHostTitle(),
			this.GetContentName()
		}));
	}

	protected override string GetContentName()
	{
		return StringResolver.Decode(344145504);
	}

	public override List<FmBuildingInfo> Initialize()
	{
		return this.plugin.GetSessionInfo().GetRequest().GetBuildings();
	}

	public override void ConfigureChannel(ServiceWebView editor)
	{
		BuildingSelectorFMCommands wrapper = new BuildingSelectorFMCommands(this);
		editor.RegisterService<BuildingSelectorFMCommands>(wrapper);
	}

	internal override List<PluginWeb_ViewBuildingModel> GetViewBuildingModels(int baseId)
	{
		CadServiceClient service = this.plugin.GetSessionInfo().GetService();
		// With no client, the id falls back to 0.
		int currentID = this.plugin.GetClient()?.ID ?? 0;
		ViewBuilding viewBuilding = service.GetBuildings(currentID).Find((ViewBuilding x) => x.BaseID == baseId);
		List<ViewBuildingModel> storeys = (viewBuilding != null) ? service.GetBuildingModels(viewBuilding.BuildingID) : new List<ViewBuildingModel>();
		// Having no stored models, which also happens when no building matches baseId, marks the
		// upload state as a draft.
		if (!storeys.Any<ViewBuildingModel>())
		{
			this.plugin.GetState().IsDraft = true;
		}
		List<PluginWeb_ViewBuildingModel> result = (from x in storeys
		select PluginWeb_ViewBuildingModel.From(x)).ToList<PluginWeb_ViewBuildingModel>();
		// The building's own entry is appended last and is passed to the base class even when
		// viewBuilding is null.
		result.Add(base.CreateViewModel(viewBuilding));
		return result;
	}
}
