/*
 * Backs level assignment with a LevelMappingWindow through a commit handler over a list of
 * CaptureViewOptions. Initialize builds the list, CanCommit lets the window validate the
 * elevations, and Commit saves the list as level assignments. It registers under the same
 * namespace string as the discipline mapping commands.
 */
using System.Collections.Generic;
using PluginCore.Shared.Services;

namespace PluginCore.Upload.RPC.Commands
{
    internal class LevelMappingServiceCommands : CommandModuleBase, ICommitHandler<List<CaptureViewOptions>, List<CaptureViewOptions>>
    {
        private readonly LevelMappingWindow _instance;

        internal LevelMappingServiceCommands(LevelMappingWindow instance)
        {
            _instance = instance;
        }

        public override string CommandsNamespace { get { return "PluginCore.Upload.Commands.DisciplineMapping"; } }
        public void Commit(List<CaptureViewOptions> obj)
        {
            _instance.SaveLevelAssignments(obj);
        }

        public bool CanCommit(List<CaptureViewOptions> obj)
        {
            // Commit itself does no check, so any validation depends on this call.
            return _instance.ValidateElevations(obj);
        }

        public List<CaptureViewOptions> Initialize()
        {
            return _instance.BuildViewModel();
        }
    }
}
