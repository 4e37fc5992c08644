/*
 * Same commit and lookup shape as the building selector commands, but under the UploadFM
 * namespace, delegating to an FmBuildingSelectorHost and returning FmBuildingInfo entries from
 * Initialize.
 */
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Shared.Services;

namespace PluginCore.Upload.RPC.Commands
{
  internal class BuildingSelectorFMCommands : CommandProvider,
    ICommitter<BuildingModel, List<FmBuildingInfo>>
  {
    private readonly FmBuildingSelectorHost _instance;

    internal BuildingSelectorFMCommands(FmBuildingSelectorHost instance)
    {
      this._instance = instance;
    }

    public override string CommandsNamespace => "UploadFM";

    public bool CanCommit(BuildingModel obj)
    {
      return this._instance.CanCommit(obj);
    }

    public void Commit(BuildingModel obj)
    {
      this._instance.Commit(obj);
    }

    public List<FmBuildingInfo> Initialize()
    {
      return this._instance.Initialize();
    }

    /// <summary>
    /// The argument is named as a base building ID here and is passed to the host's
    /// GetBuildingViews unchanged.
    /// </summary>
    public List<PluginWeb_ViewBuildingModel> GetBuildingModels(int baseBuildingId)
    {
      return this._instance.GetBuildingViews(baseBuildingId);
    }
  }
}
