/*
 * Exposes the building selector page to the command layer: every method forwards straight to the
 * wrapped BuildingSelectorPage, which does the loading, checking and committing.
 */
using System.Collections.Generic;

using PluginCore.Shared.Models;

namespace PluginCore.Upload.RPC.Commands
{
    internal class BuildingSelectorCommands : CommandModuleBase, ICommands<BuildingModel,
        List<BuildingModel>>
    {
        private readonly BuildingSelectorPage _instance;

        internal BuildingSelectorCommands(BuildingSelectorPage instance)
        {
            _instance = instance;
        }

        public override string CommandsNamespace => "PluginCore.Upload.RPC.Commands";

        public List<PluginWeb_ViewBuildingModel> GetBuildingModels(int buildingId) => _instance.LoadBuildingModels(buildingId);
        /// <summary>
        /// Callers can ask CanCommit with the same BuildingModel before calling Commit, but Commit
        /// itself does not check it.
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
}
