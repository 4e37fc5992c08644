/*
 * Has the same forwarding shape as BuildingSelectorCommands but wraps BuildingSelectorFmPage,
 * whose Initialize returns FmBuildingInfo entries instead of BuildingModel ones, while commits
 * still take a BuildingModel.
 */
using System.Collections.Generic;
using PluginCore.Shared.Models;
using PluginCore.RPC;

namespace PluginCore.Upload.RPC.Commands
{
    internal class BuildingSelectorFMCommands : CommandModuleBase, ICommands<BuildingModel,
        List<FmBuildingInfo>>
    {
        private readonly BuildingSelectorFmPage _instance;

        internal BuildingSelectorFMCommands(BuildingSelectorFmPage instance)
        {
            _instance = instance;
        }

        /// <summary>
        /// Shares its namespace string with BuildingSelectorCommands.
        /// </summary>
        public override string CommandsNamespace => "PluginCore.Upload.RPC.Commands";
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

        /// <summary>
        /// baseBuildingId is handed to the page unchanged.
        /// </summary>
        public List<PluginWeb_ViewBuildingModel> GetBuildingModels(int baseBuildingId) => _instance.LoadBuildingModels(baseBuildingId);
    }
}
