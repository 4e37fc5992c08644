/*
 * Command module for base-building selection that forwards each call to the
 * FmBuildingSelectorService given at construction. It shares the BuildingModel commit contract
 * with BuildingSelectorCommands, but Initialize returns FmBuildingInfo entries and
 * GetBuildingModels is keyed by a base building ID. CanCommit and Commit simply pass the chosen
 * model to the service.
 */
namespace PluginCore.Upload.RPC.Commands
{
    using System.Collections.Generic;
    using PluginCore.Shared.Models;
    using PluginCore.RPC;

    internal class BuildingSelectorFMCommands : CommandModuleBase, ICommitter<BuildingModel, List<FmBuildingInfo>>
    {
        private readonly FmBuildingSelectorService _instance;

        internal BuildingSelectorFMCommands(FmBuildingSelectorService instance)
        {
            this._instance = instance;
        }

        /// <summary>
        /// The namespace string matches this class's fully qualified name.
        /// </summary>
        public override string CommandsNamespace => "PluginCore.Upload.RPC.Commands.BuildingSelectorFMCommands";

        public List<PluginWeb_ViewBuildingModel> GetBuildingModels(int baseBuildingId)
        {
            return this._instance.GetBuildingModels(baseBuildingId);
        }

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
    }
}
