/*
 * Command wrapper that exposes building selection over RPC; every method delegates straight to the
 * injected IBuildingSelectorService, including the commit contract whose Initialize returns
 * BuildingModel objects.
 */
using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Shared.Models;

namespace PluginCore.Upload.RPC.Commands;

internal partial class BuildingSelectorCommands :
    AbstractCommand,
    ICommitable<BuildingModel, List<BuildingModel>>
{
    private readonly IBuildingSelectorService _instance;
    public override string CommandsNamespace => Namespace;

    internal BuildingSelectorCommands(IBuildingSelectorService instance)
    {
        _instance = instance;
    }
    
    public List<PluginWeb_ViewBuildingModel> GetBuildingModels(int buildingId)
    {
        return _instance.GetBuildingModels(buildingId);
    }

    /// <summary>
    /// Commit does not call CanCommit itself, so any check must come from the caller.
    /// </summary>
    public void Commit(BuildingModel obj)
    {
        _instance.Commit(obj);
    }

    public bool CanCommit(BuildingModel obj)
    {
        return _instance.CanCommit(obj);
    }

    public List<BuildingModel> Initialize()
    {
        return _instance.Initialize();
    }
}
