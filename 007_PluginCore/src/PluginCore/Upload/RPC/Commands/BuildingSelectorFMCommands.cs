/*
 * Counterpart of the building selector commands under the BuildingSelectorFMCommands namespace,
 * built on a committer typed for FmBuildingInfo. Initialize returns FM building info items, while
 * CanCommit and Commit still take a BuildingModel. Each method only forwards to the committer.
 */
namespace PluginCore.Upload.RPC.Commands
{
	using PluginCore.RPC;
	using PluginCore.Shared.Models;
	using System.Collections.Generic;

	internal class BuildingSelectorFMCommands : CommandModuleBase, IDraftCommitter<BuildingModel, List<FmBuildingInfo>>
	{
		private readonly BuildingModelCommitter<FmBuildingInfo> _instance;

		public override string CommandsNamespace
		{
			get
			{
				string str = "BuildingSelectorFMCommands";
				return str;
			}
		}

		internal BuildingSelectorFMCommands(BuildingModelCommitter<FmBuildingInfo> instance)
		{
			this._instance = instance;
		}

		public bool CanCommit(BuildingModel obj)
		{
			bool flag = this._instance.CanCommit(obj);
			return flag;
		}

		public void Commit(BuildingModel obj)
		{
			this._instance.Commit(obj);
		}

		public List<FmBuildingInfo> Initialize()
		{
			List<FmBuildingInfo> fmBuildingInfos = this._instance.Initialize();
			return fmBuildingInfos;
		}

		/// <summary>
		/// Takes a base building ID rather than a building ID, passed unchanged to the committer's
		/// view model lookup.
		/// </summary>
		public List<PluginWeb_ViewBuildingModel> GetBuildingModels(int baseBuildingId)
		{
			List<PluginWeb_ViewBuildingModel> pluginWEBViewBuildingModels = this._instance.GetViewBuildingModels(baseBuildingId);
			return pluginWEBViewBuildingModels;
		}
	}
}
