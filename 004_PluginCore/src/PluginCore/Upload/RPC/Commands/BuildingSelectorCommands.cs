/*
 * Exposes a BuildingSelector under the command namespace "Upload.BuildingSelector" and as a commit
 * handler for building models. Every method forwards directly to the selector, so initialization,
 * the commit check, committing and the lookup of view buildings by id all happen there.
 */
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Shared.Services;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
    class BuildingSelectorCommands : CommandModuleBase, ICommitHandler<PluginCore.Shared.Models.BuildingModel, List<PluginCore.Shared.Models.BuildingModel>>
    {
        private readonly BuildingSelector _instance;

        internal BuildingSelectorCommands(BuildingSelector instance)
        {
            _instance = instance;
        }

        public override string CommandsNamespace => "Upload.BuildingSelector";

        public List<PluginWeb_ViewBuildingModel> GetBuildingModels(int buildingId)
        {
            return _instance.GetViewBuildings(buildingId);
        }

        public void Commit(PluginCore.Shared.Models.BuildingModel obj)
        {
            _instance.Commit(obj);
        }

        public bool CanCommit(PluginCore.Shared.Models.BuildingModel obj)
        {
            return _instance.CanCommit(obj);
        }

        /// <summary>
        /// Returns the selector's initial list of building models as the commit handler's initial
        /// data.
        /// </summary>
        public List<PluginCore.Shared.Models.BuildingModel> Initialize()
        {
            return _instance.Initialize();
        }
    }
}
