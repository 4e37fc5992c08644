/*
 * Exposes a LevelMappingService under the "mappingService" namespace as a step handler over a list
 * of mapping levels. Initialize, CanCommit and Commit each forward directly to the method of the
 * same name on the wrapped service.
 */
using PluginCore.RPC;
using PluginCore.Shared.Services;
using PluginCore.Upload.RPC.Models;
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
    internal class LevelMappingServiceCommands : PluginCommandBase, IStepHandler<List<MappingLevel>, List<MappingLevel>>
    {
        private readonly LevelMappingService _instance;

        internal LevelMappingServiceCommands(LevelMappingService instance)
        {
            _instance = instance;
        }
        public override string CommandsNamespace => "mappingService";

        public void Commit(List<MappingLevel> obj)
        {
            _instance.Commit(obj);
        }

        public bool CanCommit(List<MappingLevel> obj)
        {
            // Unlike the discipline handler, the commit check is decided by the service itself.
            return _instance.CanCommit(obj);
        }

        public List<MappingLevel> Initialize()
        {
            return _instance.Initialize();
        }
    }
}
