/*
 * Command module named BuildingSelectorCommands that exposes a building model committer: every
 * method forwards straight to the committer given at construction, adding no checks or caching.
 * Initialize returns building models, CanCommit and Commit take one BuildingModel, and
 * GetBuildingModels fetches view models for a building ID.
 */
namespace PluginCore.Upload.RPC.Commands
{
	using PluginCore.RPC;
	using PluginCore.Shared.Models;
	using System.Collections.Generic;

	internal class BuildingSelectorCommands : CommandModuleBase, IDraftCommitter<BuildingModel, List<BuildingModel>>
	{
		/// <summary>
		/// Readonly, so the committer cannot be swapped after construction.
		/// </summary>
		private readonly BuildingModelCommitter<BuildingModel> _instance;

		public override string CommandsNamespace
		{
			get
			{
				string str = "BuildingSelectorCommands";
				return str;
			}
		}

		internal BuildingSelectorCommands(BuildingModelCommitter<BuildingModel> instance)
		{
			this._instance = instance;
		}

		public List<PluginWeb_ViewBuildingModel> GetBuildingModels(int buildingId)
		{
			// The building ID goes to the committer unchanged and its list is returned as is.
			List<PluginWeb_ViewBuildingModel> pluginWEBViewBuildingModels = this._instance.GetViewBuildingModels(buildingId);
			return pluginWEBViewBuildingModels;
		}

		public void Commit(BuildingModel obj)
		{
			this._instance.Commit(obj);
		}

		public bool CanCommit(BuildingModel obj)
		{
			bool flag = this._instance.CanCommit(obj);
			return flag;
		}

		public List<BuildingModel> Initialize()
		{
			List<BuildingModel> buildingModels = this._instance.Initialize();
			return buildingModels;
		}
	}
}
