/*
 * Command module that exposes building selection to RPC callers by delegating every call to the
 * BuildingSelectorService given at construction. As a committer of BuildingModel, Initialize
 * returns the starting list of building models, while CanCommit and Commit hand a chosen model to
 * the service. GetBuildingModels returns the view models for one building ID.
 */
namespace PluginCore.Upload.RPC.Commands
{
    using System.Collections.Generic;
    using PluginCore.Shared.Models;

    internal class BuildingSelectorCommands : CommandModuleBase, ICommitter<BuildingModel, List<BuildingModel>>
    {
        private readonly BuildingSelectorService _instance;

        internal BuildingSelectorCommands(BuildingSelectorService instance)
        {
            this._instance = instance;
        }

        /// <summary>
        /// The namespace string matches this class's fully qualified name.
        /// </summary>
        public override string CommandsNamespace => "PluginCore.Upload.RPC.Commands.BuildingSelectorCommands";

        public List<PluginWeb_ViewBuildingModel> GetBuildingModels(int buildingId)
        {
            return this._instance.GetBuildingModels(buildingId);
        }

        public void Commit(BuildingModel obj)
        {
            this._instance.Commit(obj);
        }

        public bool CanCommit(BuildingModel obj)
        {
           return this._instance.CanCommit(obj);
        }

        public List<BuildingModel> Initialize()
        {
           return this._instance.Initialize();
        }
    }
}
