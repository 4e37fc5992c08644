/*
 * FM counterpart of the building selector commands: it delegates each call to an
 * IBuildingSelectorFMService and commits BuildingModel objects, but Initialize yields
 * FmBuildingInfo records instead.
 */
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Shared.Models;

namespace PluginCore.Upload.RPC.Commands;

internal partial class BuildingSelectorFMCommands :
    AbstractCommand,
    ICommitable<BuildingModel, List<FmBuildingInfo>>
{
    private readonly IBuildingSelectorFMService _instance;
    public override string CommandsNamespace => Namespace;

    internal BuildingSelectorFMCommands(IBuildingSelectorFMService instance)
    {
        _instance = instance;
    }

    public bool CanCommit(BuildingModel obj)
    {
        return _instance.CanCommit(obj);
    }

    /// <summary>
    /// Commit does not call CanCommit itself, so any check must come from the caller.
    /// </summary>
    public void Commit(BuildingModel obj)
    {
        _instance.Commit(obj);
    }

    public List<FmBuildingInfo> Initialize()
    {
        return _instance.Initialize();
    }

    public List<PluginWeb_ViewBuildingModel> GetBuildingModels(int baseBuildingId)
    {
        return _instance.GetBuildingModels(baseBuildingId);
    }
}
