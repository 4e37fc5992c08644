/*
 * Has the same forwarding shape as the plain building selector commands, but wraps an
 * IBuildingFmSelector and uses its own command namespace. Initialize yields FmBuildingInfo entries
 * while commits still take building models, so the initial data type and the committed type
 * differ.
 */
using PluginCore.RPC;
using PluginCore.Shared.Models;
using PluginCore.Shared.Services;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
    class BuildingSelectorFMCommands : CommandModuleBase, ICommitHandler<PluginCore.Shared.Models.BuildingModel, List<FmBuildingInfo>>
    {
        private readonly IBuildingFmSelector _instance;

        internal BuildingSelectorFMCommands(IBuildingFmSelector instance)
        {
            _instance = instance;
        }

        public override string CommandsNamespace => "Upload.BuildingSelectorFangMarkt";

        public bool CanCommit(PluginCore.Shared.Models.BuildingModel obj)
        {
            return _instance.CanCommit(obj);
        }

        public void Commit(PluginCore.Shared.Models.BuildingModel obj)
        {
            _instance.Commit(obj);
        }

        public List<PluginCore.RPC.FmBuildingInfo> Initialize()
        {
            return _instance.Initialize();
        }

        /// <summary>
        /// The base building id is passed straight to GetViewBuildings on the selector.
        /// </summary>
        public List<PluginWeb_ViewBuildingModel> GetBuildingModels(int baseBuildingId)
        {
            return _instance.GetViewBuildings(baseBuildingId);
        }
    }
}
