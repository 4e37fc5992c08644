/*
 * Commands in the Upload namespace that let a building selector list building models, check and
 * commit a chosen BuildingModel, and load the initial list, each delegating to the wrapped
 * BuildingListProvider.
 */
using System.Collections.Generic;
using PluginCore.Shared.Models;
using PluginCore.Shared.Services;

namespace PluginCore.Upload.RPC.Commands
{
  internal class BuildingSelectorCommands : CommandProvider,
    ICommitter<BuildingModel, List<BuildingModel>>
  {
    private readonly BuildingListProvider _instance;

    internal BuildingSelectorCommands(BuildingListProvider instance)
    {
      this._instance = instance;
    }

    public override string CommandsNamespace => "Upload";

    public List<PluginWeb_ViewBuildingModel> GetBuildingModels(int buildingId)
    {
      return this._instance.GetBuildingViews(buildingId);
    }

    public void Commit(BuildingModel obj)
    {
      this._instance.Commit(obj);
    }

    public bool CanCommit(BuildingModel obj)
    {
      return this._instance.CanCommit(obj);
    }

    /// <summary>
    /// Returns the provider's initial list of building models as the committer's starting data.
    /// </summary>
    public List<BuildingModel> Initialize()
    {
      return this._instance.Initialize();
    }
  }
}
