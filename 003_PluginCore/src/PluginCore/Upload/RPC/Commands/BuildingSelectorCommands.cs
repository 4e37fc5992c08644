/*
 * Command layer for building selection that forwards every call to the IBuildingSelector supplied
 * at construction. It fulfils the step-handler contract (Initialize, CanCommit, Commit) and also
 * exposes a model lookup by building ID.
 */
using PluginCore.Shared.Models;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
  internal class BuildingSelectorCommands : PluginCommandBase, IStepHandler<BuildingModel, List<BuildingModel>>
  {
    private readonly IBuildingSelector _instance;

    /// <summary>
    /// The instance is not null-checked, so a null selector fails only when a command is first
    /// used.
    /// </summary>
    internal BuildingSelectorCommands(IBuildingSelector instance)
    {
      this._instance = instance;
    }

    public override string CommandsNamespace
    {
      get
      {
        return "CalbedexFM";
      }
    }

    public List<PluginWeb_ViewBuildingModel> GetBuildingModels(int buildingId)
    {
      return this._instance.RPCGetBuildingModels(buildingId);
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
    /// This returns the selector's list as is, with no copy or filtering.
    /// </summary>
    public List<BuildingModel> Initialize()
    {
      return this._instance.Initialize();
    }
  }
}
