using System.Collections.Generic;
using PluginCore.RPC;
using PluginCore.Upload.RPC.Models;

namespace PluginCore.Upload.RPC.Commands
{
    /// <summary>
    /// Exposes methods of and LevelMappingService to JavaScript
    /// </summary>
    /// <remarks>
    /// RPCUtils.fetch("LevelMappingService.GetAllLevels");
    /// Developers: If method is called from JavaScript and has parameters or return values, they must be mono types.
    /// </remarks>
    class LevelMappingServiceCommands : CommandModuleBase,
        ICommitter<List<LevelItem>, List<LevelItem>>
    {

        internal LevelMappingServiceCommands(ILevelMappingHost instance)
        {
            _instance = instance;
        }

        private readonly ILevelMappingHost _instance;

        /// <summary>
        /// JavaScript calls these methods under this prefix, as in
        /// "LevelMappingService.GetAllLevels".
        /// </summary>
        public override string CommandsNamespace => "LevelMappingService";
        #region public

        #region methods

        public void Commit(List<LevelItem> obj)
        {
            _instance.SetLevelDefaults(obj);
        }

        public bool CanCommit(List<LevelItem> obj)
        {
            // The host decides whether the level list is valid; Commit itself does not check it.
            return _instance.CanSetLevelDefaults(obj);
        }

        /// <summary>
        /// Returns whatever the host holds, with no empty-list fallback, unlike the discipline
        /// Initialize.
        /// </summary>
        public List<LevelItem> Initialize()
        {
            return _instance.GetLevelDefaults();
        }
        #endregion

        #endregion
    }
}
