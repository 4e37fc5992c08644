using PluginCore.RPC;
using PluginCore.Shared.Models;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
  /// <summary>
  /// Forwards building-selection commands to an IFmBuildingSelector. It mirrors
  /// BuildingSelectorCommands, except that Initialize yields FmBuildingInfo entries while commits
  /// still take a BuildingModel.
  /// </summary>
  internal class BuildingSelectorFMCommands : PluginCommandBase, IStepHandler<BuildingModel, List<FmBuildingInfo>>
  {
    private readonly IFmBuildingSelector _instance;

    internal BuildingSelectorFMCommands(IFmBuildingSelector instance)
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

    /// <summary>
    /// The check and the commit both go straight to the selector. Calling CanCommit first is left
    /// to callers, since Commit does not call it.
    /// </summary>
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
    /// The parameter is a base-building ID here, unlike the building ID in
    /// BuildingSelectorCommands.
    /// </summary>
    public List<PluginWeb_ViewBuildingModel> GetBuildingModels(int baseBuildingId)
    {
      return this._instance.RPCGetBuildingModels(baseBuildingId);
    }
  }
}
