/*
 * Forwards level-mapping commit, validation and initialization from RPC to the injected
 * ILevelMappingService, registered under the "DisciplineMapping" command namespace; here CanCommit
 * asks the service rather than always accepting.
 */
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
	internal class LevelMappingServiceCommands : CommandProvider, ICommitter<List<LevelItem>, List<LevelItem>>
	{
		private readonly ILevelMappingService _instance;

		public override string CommandsNamespace => "DisciplineMapping";

		internal LevelMappingServiceCommands(ILevelMappingService instance)
		{
			_instance = instance;
		}
		public void Commit(List<LevelItem> obj)
		{
			_instance.Commit(obj);
		}

		public bool CanCommit(List<LevelItem> obj)
		{
			return _instance.CanCommit(obj);
		}

		public List<LevelItem> Initialize()
		{
			return _instance.Initialize();
		}
	}
}
