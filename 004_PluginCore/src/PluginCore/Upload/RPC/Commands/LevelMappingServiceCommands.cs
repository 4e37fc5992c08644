/*
 * Exposes a level mapping service to the RPC layer as a commit handler over lists of LevelModel.
 * Initialize, CanCommit and Commit all pass straight through to the wrapped ILevelMappingService.
 */
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
    internal class LevelMappingServiceCommands
        : CommandModuleBase,
            ICommitHandler<List<LevelModel>, List<LevelModel>>
    {
        private readonly ILevelMappingService _instance;

        internal LevelMappingServiceCommands(ILevelMappingService instance) =>
            _instance = instance;

        public override string CommandsNamespace => "LevelMappingServiceCommands";

        public void Commit(List<LevelModel> obj)
        {
            _instance.Commit(obj);
        }

        /// <summary>
        /// Validation is left to the service, whereas the discipline commands accept every
        /// selection.
        /// </summary>
        public bool CanCommit(List<LevelModel> obj)
        {
            return _instance.CanCommit(obj);
        }

        /// <summary>
        /// Maps the handler's Initialize onto the service's Init method.
        /// </summary>
        public List<LevelModel> Initialize()
        {
            return _instance.Init();
        }
    }
}
