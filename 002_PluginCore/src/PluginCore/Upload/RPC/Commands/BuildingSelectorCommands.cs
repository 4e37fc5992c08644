/*
 * Command module that exposes a BuildingSelector under "BuildingSelectorCommands". Each member
 * delegates directly to the selector, which supplies the initial building model list, the view
 * models for a building ID, and the commit check and the commit. CanCommit and Commit both take a
 * BuildingModel, as the commit handler contract requires.
 */
using PluginCore.Shared.Models;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
    class BuildingSelectorCommands : CommandModuleBase, ICommitHandler<BuildingModel, List<BuildingModel>>
    {
        private readonly BuildingSelector _instance;

        override public string CommandsNamespace => "BuildingSelectorCommands";

        internal BuildingSelectorCommands(BuildingSelector instance)
        {
            _instance = instance;
        }

        public List<PluginWeb_ViewBuildingModel> GetBuildingModels(int buildingId)
        {
            return _instance.GetViewBuildingModels(buildingId);
        }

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
