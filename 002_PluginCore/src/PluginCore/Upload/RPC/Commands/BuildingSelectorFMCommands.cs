/*
 * Command module that exposes an FmBuildingSelector under "BuildingSelectorFMCommands" and
 * delegates every call to it, in the same way as BuildingSelectorCommands. Unlike that module,
 * Initialize returns FmBuildingInfo entries instead of BuildingModel objects. GetBuildingModels is
 * keyed by a base building ID instead of a building ID, while commits still take a BuildingModel.
 */
using PluginCore.RPC;
using PluginCore.Shared.Models;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
    class BuildingSelectorFMCommands : CommandModuleBase, ICommitHandler<BuildingModel, List<FmBuildingInfo>>
    {
        private readonly FmBuildingSelector _instance;

        override public string CommandsNamespace => "BuildingSelectorFMCommands";

        internal BuildingSelectorFMCommands(FmBuildingSelector instance)
        {
            _instance = instance;
        }

        public bool CanCommit(BuildingModel obj)
        {
            return _instance.CanCommit(obj);
        }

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
            return _instance.GetViewBuildingModels(baseBuildingId);
        }
    }

}
