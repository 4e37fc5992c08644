/*
 * Serves level mapping over RPC by delegating to a LevelSelectionPanel: Initialize builds the
 * dropdown levels, CanCommit checks their elevations, and Commit saves the edited list.
 */
using System.Collections.Generic;

namespace PluginCore.Upload.RPC.Commands
{
    internal class LevelMappingServiceCommands : CommandModuleBase,
        ICommands<List<LevelItem>, List<LevelItem>>
    {
        private readonly LevelSelectionPanel _instance;

        internal LevelMappingServiceCommands(LevelSelectionPanel instance)
        {
            _instance = instance;
        }

        public override string CommandsNamespace => "hostLevelMapping";

        public void Commit(List<LevelItem> obj)
        {
            _instance.SaveLevelChanges(obj);
        }

        public bool CanCommit(List<LevelItem> obj)
        {
            // The answer comes from the panel's elevation validation of the submitted list.
            return _instance.ValidateElevations(obj);
        }

        public List<LevelItem> Initialize()
        {
            return _instance.BuildDropdownLevels();
        }
    }
}
